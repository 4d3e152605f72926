// Stand-in for UnityEngine.Time: game time driven by the EngineHost player loop (fixed frame
// steps), scaled by timeScale; nothing reads the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_LevelLoad;

        public static float time => (float)s_Time;

        public static float unscaledTime => (float)s_Unscaled;

        public static float realtimeSinceStartup => (float)s_Unscaled;

        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoad);

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>
        /// Unity smooths this over recent frames; here it is just the current deltaTime.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            s_Unscaled += dt;
            s_Time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_LevelLoad = 0;
            deltaTime = unscaledDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}

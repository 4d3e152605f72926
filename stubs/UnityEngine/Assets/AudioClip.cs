// Stand-in for UnityEngine.AudioClip: a named sound placeholder; no samples are loaded.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; the placeholder has no samples.
        public float length { get { return 0f; } }
    }
}

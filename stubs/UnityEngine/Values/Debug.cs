// Stand-in for UnityEngine.Debug and the ILogger behind Debug.unityLogger: messages go to stderr
// while logging is enabled; errors and exceptions always do.
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        private class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        private static readonly ILogger logger = new Logger();

        public static ILogger unityLogger { get { return logger; } }

        private static void Write(string prefix, object message, bool always)
        {
            // Errors and exceptions bypass logEnabled in this stub, unlike Unity, where a disabled
            // unityLogger drops every message, errors and exceptions included.
            if (always || logger.logEnabled)
            {
                Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message) { Write("", message, false); }
        public static void Log(object message, Object context) { Write("", message, false); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args), false); }
        public static void LogWarning(object message) { Write("Warning: ", message, false); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message, false); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args), false); }
        public static void LogError(object message) { Write("Error: ", message, true); }
        public static void LogError(object message, Object context) { Write("Error: ", message, true); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args), true); }
        public static void LogException(Exception exception) { Write("Exception: ", exception, true); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception, true); }
    }
}

// Stand-in for Unity's Debug console: every message becomes one line, passed to the host's echo
// (e.g. the console) when it sets one.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        internal static Action<string> echo = null;

        public static void Log(object message)
        {
            Emit("Log: " + Text(message));
        }

        public static void LogError(object message)
        {
            Emit("Error: " + Text(message));
        }

        public static void LogException(Exception exception)
        {
            // Where it was thrown, as the console's first stack line shows it.
            System.Diagnostics.StackFrame frame = new System.Diagnostics.StackTrace(exception).GetFrame(0);
            System.Reflection.MethodBase method = frame == null ? null : frame.GetMethod();
            string at = method == null ? string.Empty : " (at " + method.DeclaringType.Name + "." + method.Name + ")";
            Emit("Exception: " + exception.GetType().FullName + ": " + exception.Message + at);
        }

        internal static void Emit(string line)
        {
            Action<string> target = echo;
            if (target != null) target(line);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}

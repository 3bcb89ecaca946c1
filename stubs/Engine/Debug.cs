// Stand-in for Unity's Debug console: every message becomes one line, kept in a history and
// passed to the host's echo (e.g. the console) when it sets one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        internal static readonly List<string> history = new List<string>();
        internal static Action<string> echo = null;

        public static void Log(object message)
        {
            Emit("Log: " + Text(message));
        }

        public static void LogWarning(object message)
        {
            Emit("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Emit("Error: " + Text(message));
        }

        public static void LogException(Exception exception)
        {
            Emit("Exception: " + (exception == null ? "Null" : exception.GetType().FullName + ": " + exception.Message));
        }

        internal static void Emit(string line)
        {
            lock (history) history.Add(line);
            Action<string> target = echo;
            if (target != null) target(line);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): Debug, printing to the console and raising Application.logMessageReceived. Not the real engine.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log, "");
        public static void LogWarning(object message) => Write(message, LogType.Warning, "");
        public static void LogError(object message) => Write(message, LogType.Error, new System.Diagnostics.StackTrace(1).ToString());
        public static void LogException(Exception exception) =>
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");

        // Nothing is drawn, and there is no editor to pause.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }

        static void Write(object message, LogType type, string stackTrace)
        {
            string text = message?.ToString() ?? "Null";
            Console.Out.WriteLine(type == LogType.Log ? text : type == LogType.Exception ? $"{type}: {text}\n{stackTrace}" : $"{type}: {text}");
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}

// Stands in for Unity's Debug: logs written to the console with their level, each raising
// Application.logMessageReceived with its LogType; a development build (isDebugBuild).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always true here; a Unity player built without the development option returns false.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message, null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message, context);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, null);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message, context);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            string condition = exception.GetType().Name + ": " + exception.Message;
            Console.WriteLine("[Exception] " + condition + Context(context) + Environment.NewLine + exception.StackTrace);
            Application.RaiseLog(condition, exception.StackTrace, LogType.Exception);
        }

        public static void Break()
        {
            Console.WriteLine("[Debug.Break] pause requested (ignored: no editor)");
        }

        static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine("[" + type + "] " + text + Context(context));
            // Listeners get an empty stack trace, where Unity passes the logging call's trace by
            // default.
            Application.RaiseLog(text, "", type);
        }

        static string Context(Object context)
        {
            return ReferenceEquals(context, null) ? "" : " (context: " + context.name + ")";
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }
}

// Stand-in for the Unity engine: UnityEngine.Debug (the player log, written to standard error).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Debug
    {
        public static bool isDebugBuild
        {
            // Always false in this stub; Unity gives true in the editor and in development builds.
            get { return false; }
        }

        public static bool developerConsoleVisible { get; set; }

        private static void Write(LogType type, object message)
        {
            string text = message != null ? message.ToString() : "Null";
            Player.Log.WriteLine("[" + type + "] " + text);
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
            Player.Errors.Add(message != null ? message.ToString() : "Null");
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
            Player.Errors.Add(exception.GetType().Name + ": " + exception.Message);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void Assert(bool condition)
        {
            // A failed assertion is logged here as an error; Unity logs it with LogType.Assert.
            if (!condition)
                LogError("Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
                LogError(message);
        }

        /// <summary>
        /// Draws nothing in this stub; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        /// <summary>
        /// Does nothing here; Unity pauses the editor.
        /// </summary>
        public static void Break()
        {
        }
    }
}

// Stand-in for Unity's Debug: log lines go to the stand-in engine's log (the host prints them).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		/// <summary>
		/// Settable here and false until set, unlike Unity's read-only isDebugBuild.
		/// </summary>
		public static bool isDebugBuild { get; set; }

		public static void Log(object message)
		{
			Engine.Write(LogType.Log, message == null ? "Null" : message.ToString());
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Engine.Write(LogType.Warning, message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Engine.Write(LogType.Error, message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Engine.Write(LogType.Exception, exception.ToString());
		}

		/// <summary>
		/// Unity draws these lines in the Scene view; all three overloads here do nothing.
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
	}
}

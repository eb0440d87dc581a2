// Stand-in for UnityEngine.Debug: log lines to standard output, each prefixed with its kind.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			Console.Out.WriteLine("[log] " + Text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("[warning] " + Text(message));
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("[error] " + Text(message));
		}

		public static void LogException(Exception exception)
		{
			Console.Out.WriteLine("[exception] " + exception);
		}

		// Pauses the editor in Unity; a player carries on.
		public static void Break()
		{
		}
	}
}

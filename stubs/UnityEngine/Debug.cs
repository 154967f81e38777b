// Part of the engine stand-in: Debug, writing the log to standard output.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		static readonly object gate = new object();

		/// <summary>
		/// Always false here; Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		static void Write(string prefix, object message)
		{
			lock (gate)
			{
				Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
				Console.Out.Flush();
			}
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}
}

// Part of the Unity stand-in: Debug, the log (to Console.Out and to Debug.Lines), LogType and Profiler.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// The engine's log: each message goes to Console.Out, to Debug.Lines and to the callback that Application.RegisterLogCallback set.
	/// </summary>
	public static class Debug {
		/// <summary>Stand-in helper: every logged line, for the start and the tests to read.</summary>
		public static List<string> Lines = new List<string>();

		[ThreadStatic]
		static bool s_inCallback;

		/// <summary>True when the setting UNITY_DEBUG_BUILD is "1".</summary>
		public static bool isDebugBuild {
			get { return Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == "1"; }
		}

		public static void Log(object message) {
			Write(LogType.Log, message, null);
		}

		public static void LogWarning(object message) {
			Write(LogType.Warning, message, null);
		}

		public static void LogWarning(object message, Object context) {
			LogWarning(message);
		}

		public static void LogError(object message) {
			Write(LogType.Error, message, null);
		}

		public static void LogException(Exception exception) {
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
		}

		public static void LogException(Exception exception, Object context) {
			LogException(exception);
		}

		public static void Assert(bool condition) {
			if (!condition) {
				Write(LogType.Assert, "Assertion failed", null);
			}
		}

		public static void Assert(bool condition, object message) {
			if (!condition) {
				Write(LogType.Assert, message, null);
			}
		}

		static void Write(LogType type, object message, string stackTrace) {
			string text = message == null ? "Null" : message.ToString();
			string line = type == LogType.Log ? text : type + ": " + text;
			lock (Lines) {
				Lines.Add(line);
			}
			Console.Out.WriteLine(stackTrace == null ? line : line + "\n" + stackTrace);
			Application.LogCallback handler = Application.s_logCallback;
			if (handler != null && !s_inCallback) {
				s_inCallback = true;
				try {
					handler(text, stackTrace ?? "", type);
				} finally {
					s_inCallback = false;
				}
			}
		}
	}

	/// <summary>The kind of a log message.</summary>
	public enum LogType {
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	/// <summary>Memory figures for the debug menu.</summary>
	public static class Profiler {
		/// <summary>Bytes the managed heap uses.</summary>
		public static uint usedHeapSize {
			get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); }
		}
	}
}

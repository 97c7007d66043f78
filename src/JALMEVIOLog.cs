using UnityEngine;
using System.Diagnostics;
using System.Runtime.InteropServices;

/// <summary>
/// Logging calls are removed at compile time unless JALMEVIO_LOG is defined, including argument
/// evaluation.
/// </summary>
public static class JALMEVIOLog {	
	[DllImport("__Internal")]
	private static extern void MBXNSLog(string message);
	
	[Conditional("JALMEVIO_LOG")]	
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}
	
	[Conditional("JALMEVIO_LOG")]	
	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}
	
	[Conditional("JALMEVIO_LOG")]	
	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}
}

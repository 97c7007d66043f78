using System;
using System.Collections.Generic;
using UnityEngine;

public class DRDebugLogBuffer
{
	/// <summary>
	/// TimeStamp is taken when the line is buffered, not when it is flushed.
	/// </summary>
	private struct LogEntry
	{
		public enum ELogLevel
		{
			Debug,
			Warning,
			Error,
			Exception
		}
		
		public string		TimeStamp;
		public ELogLevel	Level;
		public string		Message;
		
		public LogEntry( ELogLevel level, string message )
		{
			Level = level;
			Message = message;
			TimeStamp = DateTime.Now.ToString("HH:mm:ss.fff");
		}
		
		override public string ToString()
		{
			return string.Format( "[{0}] {1}", TimeStamp, Message );
		}
	}
	/// <summary>
	/// One static buffer for the whole app; it grows until Flush or Clear is called.
	/// </summary>
	private static List<LogEntry>	_entryList = new List<LogEntry>();
	
	// Puts a message in the console.
	public static void Log ( string message )
	{
		Log( LogEntry.ELogLevel.Debug, message );
	}
	
	// A variant of Debug.Log that logs a warning message to the console.
	public static void LogWarning ( string message )
	{
		Log( LogEntry.ELogLevel.Warning, message );
	}
	
	// A variant of Debug.Log that logs an error message to the console.
	public static void LogError ( string message )
	{
		Log( LogEntry.ELogLevel.Error, message );
	}
	
	// A variant of Debug.Log that prints an exception message to the console.
	public static void LogException ( Exception exception, UnityEngine.Object context )
	{
		// Only the exception text is kept; context is not stored.
		Log( LogEntry.ELogLevel.Exception, exception.ToString() );
	}
	
	private static void Log( LogEntry.ELogLevel logLevel, string message )
	{
		_entryList.Add( new LogEntry( logLevel, message ) );
	}
	
	// write out current buffer.
	public static void Flush()
	{
		// Writes in the order lines were added, then empties the buffer.
		foreach( LogEntry entry in _entryList )
		{
			switch( entry.Level )
			{
				case LogEntry.ELogLevel.Debug:
					Debug.Log( "[DEBUG] " + entry.ToString() );
					break;
				case LogEntry.ELogLevel.Warning:
					Debug.LogWarning( "[WARNING] " + entry.ToString() );
					break;
				case LogEntry.ELogLevel.Error:
					Debug.LogError( "[ERROR] " + entry.ToString() );
					break;
				case LogEntry.ELogLevel.Exception:
					// Exceptions go out through LogError, told apart only by their prefix.
					Debug.LogError( "[EXCEPTION] " + entry.ToString() );
					break;
			}
		}
		
		Clear();
	}
	
	// clear current buffer.
	public static void Clear()
	{
		_entryList.Clear();
	}	
}

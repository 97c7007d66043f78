using UnityEngine;
using System;


/// <summary>
/// Responsible for all things relating to date/time
/// </summary>
public class SystemTime : ScriptableObject {

	/// <summary>
	/// DateTimeKind is left unspecified; this works because GetUnixTime converts its input to UTC
	/// before subtracting.
	/// </summary>
	private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

	/// <summary>
	/// Returns the result of GetUnixTime() for the current time.
	/// </summary>
	/// <returns>The current UNIX timestamp as a string.</returns>
	public static string UnixTimeStamp(){
		// Local time is fine here because GetUnixTime converts to UTC; for example, 1970-01-01
		// 00:01:00 UTC gives "60".
		DateTime now = DateTime.Now;
		return(GetUnixTime(now).ToString());
	}

	/// <summary>
	/// Gets the unix time of the given date/time.
	/// </summary>
	/// <returns>The UNIX timestamp of the given date/time.</returns>
	public static long GetUnixTime(DateTime targetTime) {
		// A DateTime whose Kind is Unspecified is treated as local time by this conversion.
		// Fractions of a second are cut off, not rounded.
		targetTime = targetTime.ToUniversalTime();
		return (long)(targetTime - UNIX_EPOCH).TotalSeconds;
	}
}

// Stand-in for the Google Analytics V3 plug-in (GoogleAnalyticsV3): keeps the hits it is sent, sends nothing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The analytics tracker: each hit is kept in Hits as one line.</summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
	public readonly List<string> Hits = new List<string>();
	public string UserID { get; private set; }

	public void SetUserIDOverride(string userID)
	{
		UserID = userID;
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Hits.Add(string.Format("event {0} {1} {2} {3}", eventCategory, eventAction, eventLabel, value));
	}

	public void LogScreen(string title)
	{
		Hits.Add("screen " + title);
	}

	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		Hits.Add(string.Format("timing {0} {1} {2} {3}", timingCategory, timingInterval, timingName, timingLabel));
	}
}

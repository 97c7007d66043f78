// Stand-in for the gpgsPlugin native Google Play Games plug-in: no Google Play services here unless a test says so.
using System.Collections.Generic;

/// <summary>Google Play Games sign-in and achievements.</summary>
public static class gpgsPlugin
{
	/// <summary>Whether Google Play services are on the device; set only by tests.</summary>
	public static bool ServicesAvailable;
	/// <summary>Achievements unlocked, by id.</summary>
	public static readonly List<string> UnlockedAchievements = new List<string>();
	static bool signedIn;

	public static void setup()
	{
	}

	public static void onStart()
	{
	}

	public static bool isGooglePlayServicesAvailable()
	{
		return ServicesAvailable;
	}

	public static void signin()
	{
		signedIn = ServicesAvailable;
	}

	public static void signout()
	{
		signedIn = false;
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	public static void showAchievement()
	{
	}

	public static void unlockAchievement(string achievementId)
	{
		if (signedIn && !UnlockedAchievements.Contains(achievementId)) {
			UnlockedAchievements.Add(achievementId);
		}
	}

	public static bool isError()
	{
		return false;
	}

	public static void clearError()
	{
	}
}

using System;
using UnityEngine;

/// <summary>
/// 端末にアプリがインストールされているかを調べます
/// </summary>
public static class DRAppInstalledChecker
{
	/// <summary>
	/// Androidのパッケージマネージャーにパッケージ名を問い合わせます
	/// </summary>
	/// <param name="packageName">パッケージ名</param>
	/// <returns>インストールされていればtrue</returns>
	public static bool IsAppInstalled_Android(string packageName)
	{
		try
		{
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				if (activity == null)
				{
					return false;
				}
				AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
				if (packageManager == null)
				{
					return false;
				}
				// getPackageInfo throws for a package that is not installed.
				return packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0) != null;
			}
		}
		catch (Exception)
		{
			return false;
		}
	}
}

// Stand-in for the cc2FreeSpacePlugin native plug-in: free space of the disk holding Application.persistentDataPath.
using System.IO;
using UnityEngine;

/// <summary>Free storage in megabytes (1,000,000 bytes).</summary>
public static class cc2FreeSpacePlugin
{
	public enum ECHECKTYPE
	{
		Some,
		Pure,
		PHONE_STATUS,
		SDCARD_STATUS,
	}

	/// <summary>The free megabytes of the data disk; -1 for an SD card, there being none.</summary>
	public static int GetMegaByte(ECHECKTYPE type)
	{
		if (type == ECHECKTYPE.SDCARD_STATUS) {
			return -1;
		}
		Directory.CreateDirectory(Application.persistentDataPath);
		long free = new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace;
		return (int)System.Math.Min(int.MaxValue, free / 1000000);
	}
}

// Part of the Unity stand-in: SystemInfo and Handheld, read from this machine.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>Facts about the device, taken from the machine the program runs on.</summary>
	public static class SystemInfo
	{
		/// <summary>A stable hex id of this machine: a hash of its machine id, or of its name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				using (SHA1 sha = SHA1.Create())
				{
					return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(id))).Replace("-", "").ToLowerInvariant();
				}
			}
		}

		/// <summary>The machine's product name where the firmware gives one, else its host name.</summary>
		public static string deviceModel
		{
			get
			{
				const string product = "/sys/devices/virtual/dmi/id/product_name";
				string name = File.Exists(product) ? File.ReadAllText(product).Trim() : "";
				return name.Length > 0 ? name : Environment.MachineName;
			}
		}

		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }

		/// <summary>Memory in megabytes.</summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	/// <summary>Phone features; there is no activity indicator to show.</summary>
	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	/// <summary>Styles of the Android activity indicator.</summary>
	public enum AndroidActivityIndicatorStyle
	{
		DontShow = -1,
		Large = 0
	}
}

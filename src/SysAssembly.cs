/*
 * Derives the build time from the executing assembly's version. The Build number counts days from
 * a fixed base date, and Revision counts two-second steps past midnight, as in automatically
 * generated version numbers.
 */
using UnityEngine;
using System;
using System.Reflection;

public class SysAssembly {
	public static DateTime BuildDateTime {
		get{
			Assembly assembly = Assembly.GetExecutingAssembly ();
			AssemblyName name = assembly.GetName ();
			Version verInfo = name.Version;

			Debug.Log ("build  : "+verInfo.Build);

			DateTime dateTime = new DateTime (2000, 1, 1);
			dateTime = dateTime.AddDays (verInfo.Build);
			dateTime = dateTime.AddSeconds (verInfo.Revision * 2);
			return dateTime;
		}
	}
}

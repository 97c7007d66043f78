/*
 * Collects static helpers for text counting and trimming, Unix time and device time-zone
 * conversions, language selection, debug logging of dictionaries and web forms, and simple file
 * reading, writing and copying. Time-zone offsets come from java.util.TimeZone through
 * AndroidJavaClass, so every method that adds the local offset needs the Android Java runtime.
 * Shared static state consists of a log list, a carrier name filled in by the carrier callback,
 * and a string buffer that ConcatString fills and GetConcatString drains.
 */
#define JALMEVIO_UNITY_IOS

using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARVONO
{
	public class JALMEVIOUtilities
	{
		#region Methods
		#region Plugin iOS
		[DllImport ("__Internal")]
		private static extern int UTCTimeOffset();

		[DllImport ("__Internal")]
		private static extern string GetCarrierNameFromiOS();
		#endregion
		#region Attribute
		private static TimeSpan localOffsetTime = TimeSpan.Zero;
		private static int timeOffset = 0;
		public static List<string> Logs = new List<string>();
		/// <summary>
		/// Stays empty until GetCarrierName stores a value.
		/// </summary>
		public static string CarrierName = string.Empty;
		/// <summary>
		/// Null until the first ConcatString call, and set back to null when GetConcatString reads
		/// it.
		/// </summary>
		private static List<string> concatStringList = null;
		#endregion
		#region Normal Utilities

		/// <summary>
		/// The count number of \n
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="txt">Text.</param>

		public static int CountString (string txt)
		{
			int count = 0;
			for (int i = 0; i < txt.Length; i ++) {
				char t1 = txt [i];
				// Counts the two-character sequence backslash plus n, not real newline characters.
				// Text holding a\nb\n with literal backslashes counts 2, while a string with
				// actual newlines counts 0.
				if (t1 == '\\' && i + 1 < txt.Length) {
					char t2 = txt [i + 1];
					if (t2 == 'n') {
						count ++;
					}
				}
			}
			return count;
		}
		public static DateTime UnixTimeStampToDateTime (string unixTimeStamp)
		{
			double unix_timestamp = 0;
			
			// Text that does not parse as a number returns default(DateTime), that is
			// DateTime.MinValue, instead of throwing.
			if (double.TryParse (unixTimeStamp, out unix_timestamp)) {
				return UnixTimeStampToDateTime (unix_timestamp);
			}
			return new DateTime ();
		}
		
		public static DateTime UnixTimeStampToDateTime (double unixTimeStamp)
		{
			// DateTime 구조체는 Unix 시간을 직접 지원하지 않기 때문에 1970년 1월 1일을 기준으로 더해주는 방식을 사용한다.
			// 기준 시간은 UTC 기준이므로 DateTimeKind.Utc로 설정해준다.
			// 로컬 시간으로 변환하려면 ToLocalTime() 메소드를 사용한다.
			return new System.DateTime (1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(unixTimeStamp).ToLocalTime();

		}
		
		public static int LocalOffsetTime {
			get {
					// getRawOffset gives the standard offset in milliseconds, excluding daylight
					// saving. Integer division keeps whole hours and truncates toward zero: +5:30
					// (19800000 ms) gives 5, and -3:30 gives -3. New Java objects are created on
					// every read.
					AndroidJavaClass cal = new AndroidJavaClass("java.util.TimeZone");
					AndroidJavaObject tzAJO = cal.CallStatic<AndroidJavaObject>("getDefault");
					int currentLocalOffsetTime = tzAJO.Call<int> ("getRawOffset");
		             
					currentLocalOffsetTime /= 3600000;
		             
					return currentLocalOffsetTime;
			}
		}

		//android plugin
		public static void RequestCarrier(string gameObjectName)
		{
			AndroidJavaObject jo = new AndroidJavaObject("com.jalmevio.furubokkosea.JALMEVIOAndroidUtils");
			// Passes the receiving object name and the callback name "GetCarrierName" to the Java
			// plugin; this call does not set CarrierName itself.
			jo.Call("GetCarrier",gameObjectName,"GetCarrierName");
		}

		//android plugin
		public static void InitAndroidPlugin()
		{
			AndroidJavaObject jo = new AndroidJavaObject("com.jalmevio.furubokkosea.JALMEVIOAndroidUtils");
			jo.Call("Init");
		}

		//android callback function
		static void GetCarrierName(string _carrierName)
		{	
			CarrierName = _carrierName;
		}

		public static int LocalOffsetTimeToSecond {
			get {
						
						// Whole hours only, so an offset of +7 gives 25200 seconds.
						return  LocalOffsetTime * 60 * 60;
				}
		}
		
		public static float SedondToHour (int second)
		{
			return second / 60 / 60;
		}
		
		public static DateTime LocalOffsetTimeAppend (string dateTime)
		{
			// Convert.ToDateTime parses with the current culture and throws FormatException on
			// unparseable text. Only whole hours are added, so 10:00 with a +7 offset becomes
			// 17:00.
			System.DateTime t = System.Convert.ToDateTime (dateTime);
			t = t.AddHours (LocalOffsetTime);

			return t;
		}
		
		public static DateTime LocalOffsetTimeAppend (DateTime dateTime)
		{
			dateTime = dateTime.AddHours (JALMEVIOUtilities.LocalOffsetTime);

			return dateTime;
		}
		
		public static string LocalOffsetTimeAppend (string dateTime, string timeFormat, JALMEVIOTimeStyle timeStyle)
		{
			DateTime t = LocalOffsetTimeAppend (dateTime);
			string timeString = string.Empty;
			// A style other than TimeOfDay or DateAndTime leaves the result empty. TimeOfDay
			// formats a TimeSpan, so timeFormat must then use TimeSpan format specifiers.
			if (timeStyle == JALMEVIOTimeStyle.TimeOfDay)
				timeString = string.Format (timeFormat, t.TimeOfDay);
			else if (timeStyle == JALMEVIOTimeStyle.DateAndTime)
				timeString = string.Format (timeFormat, t);
			return timeString;
		}

		public static string GetLocaleLanguages ()
		{
			// A stored "lang" preference wins over the system language and is returned unchecked.
			// The system fallback yields only "th" or "en".
			if(PlayerPrefs.HasKey("lang"))
			{
				return PlayerPrefs.GetString("lang");
			}

			if(Application.systemLanguage == SystemLanguage.Thai)
			{
				return "th";
			}
			return "en"; 
		}

		public static string GetObjectType (object obj)
		{
			string type = string.Empty;
			// Types are compared exactly, so subclasses and other types such as double or bool
			// return an empty string, and typeof(object) matches only a plain object instance. A
			// null obj throws.
			if (obj.GetType () == typeof(string)) {
				type = "JALMEVIO it's string";
			} else if (obj.GetType () == typeof(int)) {
				type = "JALMEVIO it's int";
			} else if (obj.GetType () == typeof(char)) {
				type = "JALMEVIO it's char";
			} else if (obj.GetType () == typeof(float)) {
				type = "JALMEVIO it's float";
			} else if (obj.GetType () == typeof(object)) {
				type = "JALMEVIO it's object";
			}
			Debug.Log (type);
			return type;
		}

		/// <summary>
		/// Shows the dictionary.
		/// </summary>
		/// <param name="dictionary">Dictionary.</param>
		public static void ShowDictionary (IDictionary dictionary)
		{
			ICollection keys = dictionary.Keys;
			ICollection values = dictionary.Values;

			Debug.Log ("JALMEVIO Keys Count : " + keys.Count);

			foreach (object element in keys) {
				Debug.Log ("JALMEVIO ICollection key : " + element);
			}

			Debug.Log ("JALMEVIO Values Count : " + values.Count);

			foreach (object element in values) {
				Debug.Log ("JALMEVIO ICollection value : " + element);
			}

		}

		/// <summary>
		/// Gets the length of key dictionary.
		/// </summary>
		/// <returns>The length of key dictionary.</returns>
		/// <param name="dictionary">Dictionary.</param>
		public static int GetLengthOfKeyDictionary (IDictionary dictionary)
		{
			return dictionary.Keys.Count;
		}

		#region Concat string
		public static void ConcatString (string key, string text)
		{
			if (concatStringList == null) {
				concatStringList = new List<string> ();
			}
			concatStringList.Add (key + " : " + text);
		}

		public static string GetConcatString ()
		{
			string text = string.Empty;

			if (concatStringList == null)
				return text;

			// Each entry ends with a newline: ConcatString("a","1") then ConcatString("b","2")
			// gives "a : 1\nb : 2\n".
			foreach (string item in concatStringList) {
				text += item + "\n";
			}
			// Clearing here means each buffered entry is returned only once, and a second call
			// gives an empty string.
			concatStringList = null;
			return text;
		}
		#endregion
		/// <summary>
		/// Trimming the string that so long.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="maxText">Max text.</param>
		/// <param name="text">Text.</param>
		public static string TrimString (int maxText, string text)
		{
			string _text = text;
			// Only text longer than maxText is cut. Whitespace left at either end by the cut is
			// removed before "...." is added, so "Hi there" with maxText 3 becomes "Hi....". The
			// result can exceed maxText by four characters.
			if (text.Length > maxText) {
				_text = text.Substring (0, maxText);
				_text = _text.Trim ();
				_text += "....";
			}
			return _text;
		}
		#endregion
		#region Debug Utilities

		#region Analytics
		public static void HashTableToJSON (Hashtable hashObj)
		{
		}
		
		public static void ExportWWWFormData (string url, WWWForm form)
		{
		}
	
	public static void ShowWWWHeaders (string url, WWWForm form)
	{
		Debug.Log ("JALMEVIO Show Header URL : " + url);

		HashTableToJSON (form.headers);

	}
	
	public static void ShowWWWFormData (string url, WWWForm form)
	{
	}
	
	public static void ShowWWWValue (WWWForm form)
	{
		// Logs the raw form body decoded as UTF-8, for example a=1&b=2 for url-encoded fields.
		string content = Encoding.UTF8.GetString (form.data);
		Debug.Log (content);
	}
	
	public static void ExportFileAppend (string logText)
	{
	}
	
	public static void ExportLogAppend (string fileName, string logText)
	{
	}
	#endregion
	
	public static void ExportLog (List<string> logs)
	{
		//Create a file to write to.
		string path = Environment.SpecialFolder.Desktop + "/log.txt";
		string logText = string.Empty;
		foreach (string item in logs) {
			logText += item + System.Environment.NewLine;
		}
		// The file is overwritten, not appended to. Since each item already ends with a newline,
		// WriteLine leaves one extra blank line at the end.
		using (StreamWriter writer = new StreamWriter(path)) {
			writer.WriteLine (logText);
		}
	}
	
	public static void ExportFile (string fileName, string text)
	{
		// If file not found it'll be auto create.
		using (StreamWriter writer = new StreamWriter(fileName)) {
			// Existing content is replaced rather than appended.
			writer.WriteLine (text);
		}
	}
	
	public static string ImportFile (string path)
	{
		string importText = string.Empty;
		// A missing file throws FileNotFoundException, and nothing is caught here.
		using (StreamReader reader = new StreamReader(path)) {
			importText = reader.ReadToEnd ();
		}
		return importText;
	}
	
	public static void LoadAssetBundle (string path)
	{

	}
	
	
	public static void ExtractHashtabel (Hashtable hashObj)
	{
		// Only values are logged, not their keys.
		foreach (object key in hashObj.Keys) {
			Debug.Log ("JALMEVIO Show Hash value : " + hashObj [key]);
		}
	}
	
	public static string ConvertJson (string fileName)
	{
		// Returns the file text as is, without parsing it.
		return ImportFile (fileName);
	}
	
	#region File
	public static bool Copy (string sourceFileName, string destinationFileName)
	{
		// Copying happens only when both files already exist, and the destination is then
		// overwritten. An IOException is logged and gives false, while other exceptions such as
		// UnauthorizedAccessException propagate.
		if (File.Exists (sourceFileName) == false) {
			Debug.LogWarning ("Edittor Warning Cannot found source file name : " + sourceFileName);
			return false;
		} else if (File.Exists (destinationFileName) == false) {
			Debug.LogWarning ("Connaot found destination file name : " + destinationFileName);
			return false;
		} else {
			try {
				Debug.Log ("Try to copy source file and replace");
				File.Copy (sourceFileName, destinationFileName, true);
			} catch (IOException iox) {
				Debug.LogError ("Copy file failed!");
				Debug.LogError (iox.Message.ToString ());
				return false;
			}
			Debug.Log ("Copy and replace file successed!");
		}
		return true;
	}
	
	#endregion
	#region Find and Append;
	
	public static string AppendPath (string pathName, string appendPath)
	{
		return pathName;
	}
	#endregion
	#endregion
	#endregion
}
}

// Part of the Unity stand-in: the Java bridge (AndroidJavaObject, AndroidJavaClass); there is no Java VM, so calls return plain answers.
using System;

namespace UnityEngine
{
	/// <summary>A Java method body handed to Java code.</summary>
	public delegate void AndroidJavaRunnable();

	/// <summary>
	/// A Java object. No Java VM is attached: a call that returns an object gives a Java object, so chained calls
	/// run; java.util.TimeZone's raw offset is this machine's; the package manager knows no other app; other calls
	/// do nothing and return the default value.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_className;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
		}

		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName, null); }

		/// <summary>TimeZone.getDefault() gives a java.util.TimeZone; other objects' classes are not known here.</summary>
		ReturnType Answer<ReturnType>(string member, object[] args)
		{
			if (member == "getPackageInfo") {
				throw new InvalidOperationException("NameNotFoundException: " + args[0]);
			}
			object answer = default(ReturnType);
			if (typeof(ReturnType) == typeof(AndroidJavaObject)) {
				answer = new AndroidJavaObject(m_className == "java.util.TimeZone" ? m_className : "java.lang.Object");
			} else if (m_className == "java.util.TimeZone" && member == "getRawOffset") {
				answer = (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds;
			}
			return (ReturnType)answer;
		}

		public void Dispose() { }
	}

	/// <summary>A Java class, for its static members.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

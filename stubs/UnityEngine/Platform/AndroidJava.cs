// Part of the Unity stand-in: the Java bridge (AndroidJavaObject, AndroidJavaClass); there is no Java VM, so calls do nothing and return defaults.
using System;

namespace UnityEngine
{
	/// <summary>A Java method body handed to Java code.</summary>
	public delegate void AndroidJavaRunnable();

	/// <summary>A Java object. No Java VM is attached: calls do nothing and return the default value.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

		public void Dispose() { }
	}

	/// <summary>A Java class, for its static members.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

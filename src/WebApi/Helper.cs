/*
 * Converts values taken from decoded JSON dictionaries into typed fields: single values, nullable
 * values, nested objects, and lists of objects, structs or strings.
 */
using System;
using System.Collections;

namespace WebApi
{
	public static class Helper
	{
		public static T Cast<T> (IDictionary json, string key) where T : class
		{
			// A plain cast: null comes back as null, and a value of another type throws
			// InvalidCastException.
			return (T)json[key];
		}

		public static void Parse<T>(IDictionary json, string key, out T ret, bool validate = true)
		{
			// Convert.ChangeType handles numeric conversion, for example a double 2.0 to the int
			// 2; a null value gives null for reference types but throws for value types.
			ret = (T)Convert.ChangeType(json[key], typeof(T));
		}

		public static void ParseNullable<T>(IDictionary json, string key, out T? ret) where T : struct
		{
			if (json[key] == null)
			{
				ret = null;
			}
			else
			{
				ret = (T)Convert.ChangeType(json[key], typeof(T));
			}
		}

		public static void ParseNullable(IDictionary json, string key, out string ret)
		{
			if (json[key] == null)
			{
				ret = null;
			}
			else
			{
				ret = (string)json[key];
			}
		}

		public static T ParseHash<T>(IDictionary json, string key) where T : class
		{
			// T needs a public constructor that takes one IDictionary; the nested dictionary under
			// key is passed to it.
			return (T)Activator.CreateInstance(typeof(T), new[]{ Cast<IDictionary>(json, key) });
		}

		public static T[] ParseArray<T>(IDictionary json, string key) where T : class
		{

			// A null list makes the Count read throw; an empty list gives an empty array.
			IList hashes = Cast<IList>(json, key);
			T[] objects = new T[hashes.Count];
			for (int i = 0; i < objects.Length; i++)
			{
				// Each element must be a dictionary, which becomes the single argument of T's
				// IDictionary constructor.
				objects[i] = (T)Activator.CreateInstance(typeof(T), new[]{ (IDictionary)hashes[i] });
			}
			return objects;
		}

		public static T[] ParseArrayStruct<T>(IDictionary json, string key) where T : struct
		{
			IList hashes = Cast<IList>(json, key);
			T[] objects = new T[hashes.Count];
			for (int i = 0; i < objects.Length; i++)
			{
				objects[i] = (T)Convert.ChangeType(hashes[i], typeof(T));
			}
			return objects;
		}

		public static string[] ParseArrayString(IDictionary json, string key)
		{
			IList hashes = Cast<IList>(json, key);
			string[] objects = new string[hashes.Count];
			for (int i = 0; i < objects.Length; i++)
			{
				objects[i] = (string)hashes[i];
			}
			return objects;
		}

		public static void Assert (bool cond, string message = "")
		{
		}

		public static void AssertKeyExists(IDictionary json, string key)
		{
		}

	}

}

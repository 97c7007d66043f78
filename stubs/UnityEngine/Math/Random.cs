// Part of the Unity stand-in: Random, the engine's random numbers.
namespace UnityEngine
{
	/// <summary>Random numbers from one shared generator.</summary>
	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble() * (max - min);
		}

		/// <summary>An int in [min, max), max excluded; min when max is not above min.</summary>
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}
	}
}

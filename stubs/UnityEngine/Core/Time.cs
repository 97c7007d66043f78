// Part of the Unity stand-in: Time, the frame clock driven by the player loop.
using System.Diagnostics;

namespace UnityEngine {
	/// <summary>
	/// The frame clock: game time moves by PlayerLoop.FrameTime a frame, scaled by timeScale.
	/// </summary>
	public static class Time {
		static readonly Stopwatch s_realtime = Stopwatch.StartNew();
		static float s_timeScale = 1f;

		/// <summary>Scaled game time at the start of this frame.</summary>
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float unscaledTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }

		public static int frameCount { get; internal set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale {
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		/// <summary>Real seconds since the program started.</summary>
		public static float realtimeSinceStartup {
			get { return (float)s_realtime.Elapsed.TotalSeconds; }
		}

		/// <summary>Moves the clock on by one frame.</summary>
		internal static void Advance(float frameTime) {
			frameCount++;
			unscaledDeltaTime = frameTime;
			unscaledTime += frameTime;
			deltaTime = frameTime * s_timeScale;
			time += deltaTime;
		}

		internal static void Reset() {
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			frameCount = 0;
			s_timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}

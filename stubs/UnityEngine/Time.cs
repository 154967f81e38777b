// Part of the engine stand-in: Time, advanced by the frame driver (scaled and unscaled).
namespace UnityEngine
{
	public sealed class Time
	{
		static float m_TimeScale = 1f;

		static Time()
		{
			Reset();
		}

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static float fixedTime { get { return time; } }
		public static float fixedDeltaTime { get; set; }
		public static float maximumDeltaTime { get; set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; internal set; }
		public static int renderedFrameCount { get { return frameCount; } }
		public static int captureFramerate { get; set; }

		/// <summary>Seconds of frames run so far, not scaled by timeScale.</summary>
		public static float realtimeSinceStartup { get; internal set; }

		public static float timeScale
		{
			get { return m_TimeScale; }
			set { m_TimeScale = value < 0f ? 0f : value; }
		}

		internal static float levelLoadTime;

		internal static void Reset()
		{
			m_TimeScale = 1f;
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = levelLoadTime = 0f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.333333343f;
			frameCount = 0;
		}

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * m_TimeScale;
			unscaledTime += step;
			realtimeSinceStartup += step;
			time += deltaTime;
		}
	}
}

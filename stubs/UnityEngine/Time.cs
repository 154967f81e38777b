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
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }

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
			deltaTime = time = realtimeSinceStartup = levelLoadTime = 0f;
			frameCount = 0;
		}

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * m_TimeScale;
			realtimeSinceStartup += step;
			time += deltaTime;
		}
	}
}

// Part of the engine stand-in: screen, device, quality and movie settings that hold their values.

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public sealed class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public sealed class Screen
	{
		static int m_Width = 1280;
		static int m_Height = 720;
		static bool m_FullScreen;

		public static int width { get { return m_Width; } }
		public static int height { get { return m_Height; } }
		public static bool fullScreen { get { return m_FullScreen; } set { m_FullScreen = value; } }
		public static int sleepTimeout { get; set; }

		/// <summary>The modes of this stand-in display, lowest first.</summary>
		public static Resolution[] resolutions
		{
			get
			{
				// This is a fixed list, whereas Unity reports the modes that the monitor supports.
				return new Resolution[]
				{
					new Resolution { width = 1024, height = 768 },
					new Resolution { width = 1280, height = 720 },
					new Resolution { width = 1920, height = 1080 }
				};
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			m_Width = width;
			m_Height = height;
			m_FullScreen = fullscreen;
		}

		internal static void Reset()
		{
			m_Width = 1280;
			m_Height = 720;
			m_FullScreen = false;
		}
	}

	public sealed class SystemInfo
	{
		/// <summary>
		/// This is a fixed value, whereas Unity reports the device's real memory.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
	}

	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1,
		ForceEnable = 2
	}

	public sealed class QualitySettings
	{
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
		public static int maxQueuedFrames { get; set; }
	}

	public sealed class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Minimal = 1,
		CancelOnInput = 2,
		Hidden = 3
	}

	/// <summary>No movie is played; the call returns at once.</summary>
	public sealed class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			return true;
		}
	}
}

// Part of the engine stand-in: Application, reporting a standalone player; levels, quitting and URLs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		XBOX360 = 10,
		PS3 = 9,
		Android = 11,
		NaCl = 12,
		LinuxPlayer = 13,
		FlashPlayer = 15,
		MetroPlayerX86 = 18,
		MetroPlayerX64 = 19,
		MetroPlayerARM = 20,
		WP8Player = 21,
		BB10Player = 22
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
		Hungarian = 18
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public sealed class Application
	{
		internal static bool quitRequested;
		internal static string pendingLevel;
		internal static bool pendingAdditive;
		internal static AsyncOperation pendingOperation;
		static readonly List<string> levelNames = new List<string> { "" };
		static string m_LoadedLevelName = "";

		/// <summary>
		/// These give fixed values: never the editor, always a Windows standalone player with
		/// English as system language, unlike Unity, which reports the real ones.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string absoluteURL { get { return ""; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }

		/// <summary>Asks the frame driver to stop after this frame.</summary>
		public static void Quit()
		{
			quitRequested = true;
		}

		/// <summary>No browser here: the address is logged.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return RequestLevel(levelName, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return RequestLevel(levelName, true);
		}

		static AsyncOperation RequestLevel(string name, bool additive)
		{
			// Any name is accepted and gets the next level index when it is first asked for,
			// unlike Unity, which refuses a level that is not in the build settings.
			if (!levelNames.Contains(name)) levelNames.Add(name);
			pendingLevel = name;
			pendingAdditive = additive;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		/// <summary>At the end of a frame: a level load destroys every object not kept, then tells the rest OnLevelWasLoaded.</summary>
		internal static void FinishLevelLoad()
		{
			if (pendingLevel == null) return;
			string name = pendingLevel;
			bool additive = pendingAdditive;
			AsyncOperation operation = pendingOperation;
			pendingLevel = null;
			pendingOperation = null;
			if (!additive)
			{
				Engine.DestroyNotKept();
				m_LoadedLevelName = name;
				Time.levelLoadTime = Time.time;
				Engine.Broadcast("OnLevelWasLoaded", false, levelNames.IndexOf(name), true);
			}
			operation.done = true;
		}

		internal static void Reset()
		{
			quitRequested = false;
			pendingLevel = null;
			pendingOperation = null;
			m_LoadedLevelName = "";
			levelNames.Clear();
			levelNames.Add("");
			targetFrameRate = -1;
			runInBackground = false;
		}
	}
}

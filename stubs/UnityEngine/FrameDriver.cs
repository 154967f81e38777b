// Part of the engine stand-in: the frame driver, which does the engine's per-frame work for the start and for tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>The input of one frame: the keys held, the mouse, and the text typed (null: the text the pressed keys type).</summary>
	public class FrameInput
	{
		public List<KeyCode> keys = new List<KeyCode>();
		public Vector3 mousePosition;
		public bool mouseDown;
		public string inputString;
	}

	public static class FrameDriver
	{
		static bool focusSent;

		/// <summary>The folder Resources.Load reads.</summary>
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>The file PlayerPrefs are kept in.</summary>
		public static string PlayerPrefsPath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
			Assembly.GetEntryAssembly() == null ? "Game" : Assembly.GetEntryAssembly().GetName().Name,
			"PlayerPrefs.xml");

		/// <summary>Destroys every object and clears the stand-in's state: time, input, quit flag, loaded level, PlayerPrefs in memory.</summary>
		public static void Reset()
		{
			Engine.Clear();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Physics.Reset();
			GUI.Reset();
			Screen.Reset();
			focusSent = false;
		}

		public static void Step(float deltaTime)
		{
			Step(deltaTime, null);
		}

		/// <summary>One frame: Start for new behaviours, triggers, Update, coroutines, LateUpdate, OnPostRender, OnGUI,
		/// end-of-frame coroutines, then destruction and level loads that are due. Null input holds no key.</summary>
		public static void Step(float deltaTime, FrameInput input)
		{
			Input.BeginFrame(input);
			Time.Advance(deltaTime);
			Engine.RunStarts();
			if (!focusSent)
			{
				focusSent = true;
				Engine.Broadcast("OnApplicationFocus", false, true, true);
			}
			Physics.UpdateTriggers();
			Engine.Broadcast("Update", true, null, false);
			Coroutines.Pump(false);
			Animation.AdvanceAll(Time.deltaTime);
			Engine.Broadcast("LateUpdate", true, null, false);
			PostRender();
			GUI.BeginFrame();
			Engine.Broadcast("OnGUI", true, null, false);
			Coroutines.Pump(true);
			Engine.ProcessDestroys();
			Application.FinishLevelLoad();
		}

		static void PostRender()
		{
			foreach (Camera camera in (Camera[])Object.FindObjectsOfType(typeof(Camera)))
			{
				if (!camera.enabled) continue;
				foreach (Component c in camera.gameObject.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && !mb.isDestroyed && mb.enabled && mb.started) Messages.Call(mb, "OnPostRender");
				}
			}
		}

		/// <summary>Runs frames of deltaTime until Application.Quit (then OnApplicationQuit, PlayerPrefs saved, every object destroyed)
		/// or maxFrames frames (0: no limit). realTime paces the frames to the clock.</summary>
		public static void RunUntilQuit(float deltaTime, Func<FrameInput> nextInput, bool realTime, int maxFrames)
		{
			Stopwatch clock = Stopwatch.StartNew();
			int frames = 0;
			while (!Application.quitRequested && (maxFrames <= 0 || frames < maxFrames))
			{
				Step(deltaTime, nextInput == null ? null : nextInput());
				frames++;
				if (realTime)
				{
					double ahead = frames * (double)deltaTime - clock.Elapsed.TotalSeconds;
					if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
				}
			}
			if (!Application.quitRequested) return;
			Engine.Broadcast("OnApplicationQuit", false, null, false);
			PlayerPrefs.Save();
			Engine.Clear();
		}

		/// <summary>Delivers a message to the active object of that name, as native code does through UnitySendMessage.</summary>
		public static void SendMessageToObject(string objectName, string methodName, string argument)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null)
			{
				Debug.LogError("SendMessage: object " + objectName + " not found!");
				return;
			}
			go.SendMessage(methodName, argument);
		}
	}
}

// Part of the engine stand-in: immediate-mode GUI that draws nothing; a text field edits from the frame's typed text.
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	[Serializable]
	public sealed class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	[Serializable]
	public sealed class GUIStyle
	{
		public GUIStyle()
		{
			normal = new GUIStyleState();
		}

		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public GUIStyleState normal { get; set; }
	}

	public class GUI
	{
		static int controlCounter;
		static int keyboardFocus;

		static GUI()
		{
			Reset();
		}

		public static Color color { get; set; }

		internal static void Reset()
		{
			color = Color.white;
			keyboardFocus = 0;
			controlCounter = 0;
		}

		internal static void BeginFrame()
		{
			controlCounter = 0;
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		/// <summary>The field clicked last has the keyboard (the first one drawn, until a click); it takes the frame's typed text, '\b' deleting.</summary>
		public static string TextField(Rect position, string text, GUIStyle style)
		{
			int id = ++controlCounter;
			if (text == null) text = "";
			Vector3 mouse = Input.mousePosition;
			if (Input.GetMouseButtonDown(0) && position.Contains(new Vector2(mouse.x, Screen.height - mouse.y))) keyboardFocus = id;
			if (keyboardFocus == 0) keyboardFocus = id;
			if (keyboardFocus != id) return text;
			foreach (char ch in Input.inputString)
			{
				if (ch == '\b')
				{
					if (text.Length > 0) text = text.Substring(0, text.Length - 1);
				}
				else if (!char.IsControl(ch))
				{
					text += ch;
				}
			}
			return text;
		}
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUITexture : GUIElement
	{
	}
}

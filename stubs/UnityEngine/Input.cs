// Part of the engine stand-in: Input, the keys, mouse and text of the current frame as the frame driver set them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
		static Vector3 m_MousePosition;
		static Vector3 previousMousePosition;
		static string m_InputString = "";
		static readonly Touch[] noTouches = new Touch[0];

		public static Vector3 mousePosition { get { return m_MousePosition; } }
		public static string inputString { get { return m_InputString; } }
		/// <summary>
		/// No touches are ever reported: touches is always an empty array and touchCount is always
		/// 0, whereas Unity lists the current touches on touch devices.
		/// </summary>
		public static Touch[] touches { get { return noTouches; } }
		public static int touchCount { get { return 0; } }

		public static bool anyKey { get { return keys.Count > 0; } }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !previousKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && previousKeys.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		/// <summary>The named axes of the engine's default input settings, without smoothing.</summary>
		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return Axis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
				case "Vertical": return Axis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
				case "Mouse X": return (m_MousePosition.x - previousMousePosition.x) * 0.1f;
				case "Mouse Y": return (m_MousePosition.y - previousMousePosition.y) * 0.1f;
				// The scroll wheel always reads 0 here, whereas Unity reports the wheel's
				// movement.
				case "Mouse ScrollWheel": return 0f;
				// An unknown axis name gives 0 here, whereas Unity throws an ArgumentException
				// saying that the axis is not set up.
				default: return 0f;
			}
		}

		public static float GetAxis(string axisName)
		{
			// This returns the raw value with no smoothing, whereas Unity eases GetAxis toward the
			// raw value using the axis's sensitivity and gravity.
			return GetAxisRaw(axisName);
		}

		static float Axis(KeyCode negative, KeyCode altNegative, KeyCode positive, KeyCode altPositive)
		{
			float value = 0f;
			if (keys.Contains(negative) || keys.Contains(altNegative)) value -= 1f;
			if (keys.Contains(positive) || keys.Contains(altPositive)) value += 1f;
			return value;
		}

		static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
		{
			{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
			{ "space", KeyCode.Space }, { "return", KeyCode.Return }, { "enter", KeyCode.KeypadEnter }, { "escape", KeyCode.Escape },
			{ "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "delete", KeyCode.Delete }, { "insert", KeyCode.Insert },
			{ "home", KeyCode.Home }, { "end", KeyCode.End }, { "page up", KeyCode.PageUp }, { "page down", KeyCode.PageDown },
			{ "left shift", KeyCode.LeftShift }, { "right shift", KeyCode.RightShift }, { "left ctrl", KeyCode.LeftControl },
			{ "right ctrl", KeyCode.RightControl }, { "left alt", KeyCode.LeftAlt }, { "right alt", KeyCode.RightAlt },
			{ "mouse 0", KeyCode.Mouse0 }, { "mouse 1", KeyCode.Mouse1 }, { "mouse 2", KeyCode.Mouse2 }
		};

		/// <summary>The engine's key names: "a", "0", "[0]", "up", "left shift", "f1" ...; unknown names raise as the engine does.</summary>
		static KeyCode KeyFromName(string name)
		{
			KeyCode key;
			if (name == null) throw new ArgumentException("Input Key named: null is unknown");
			if (keyNames.TryGetValue(name, out key)) return key;
			if (name.Length == 1)
			{
				char ch = char.ToLowerInvariant(name[0]);
				if (ch >= 'a' && ch <= 'z') return KeyCode.A + (ch - 'a');
				if (ch >= '0' && ch <= '9') return KeyCode.Alpha0 + (ch - '0');
			}
			if (name.Length == 3 && name[0] == '[' && name[2] == ']' && char.IsDigit(name[1])) return KeyCode.Keypad0 + (name[1] - '0');
			if (Enum.TryParse(name.Replace(" ", ""), true, out key)) return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		internal static void Reset()
		{
			keys = new HashSet<KeyCode>();
			previousKeys = new HashSet<KeyCode>();
			m_MousePosition = previousMousePosition = Vector3.zero;
			m_InputString = "";
		}

		/// <summary>Takes the state of a new frame; no input means nothing held and the mouse where it was.</summary>
		internal static void BeginFrame(FrameInput input)
		{
			previousKeys = keys;
			keys = new HashSet<KeyCode>();
			previousMousePosition = m_MousePosition;
			m_InputString = "";
			if (input == null) return;
			if (input.keys != null)
			{
				foreach (KeyCode k in input.keys) keys.Add(k);
			}
			if (input.mouseDown) keys.Add(KeyCode.Mouse0);
			m_MousePosition = input.mousePosition;
			m_InputString = input.inputString ?? TypedText();
		}

		/// <summary>The characters the keys pressed this frame type, when the driver gave no text.</summary>
		static string TypedText()
		{
			string text = "";
			foreach (KeyCode k in keys)
			{
				if (previousKeys.Contains(k)) continue;
				// Letters are always lowercase here and Shift is ignored. The characters also
				// follow the HashSet's enumeration order, not the order the keys were pressed,
				// whereas Unity's inputString gives the typed characters in order as the layout
				// and modifiers make them.
				if (k >= KeyCode.A && k <= KeyCode.Z) text += (char)('a' + (k - KeyCode.A));
				else if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) text += (char)('0' + (k - KeyCode.Alpha0));
				else if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) text += (char)('0' + (k - KeyCode.Keypad0));
				else if (k == KeyCode.Space) text += " ";
				else if (k == KeyCode.Backspace) text += "\b";
				else if (k == KeyCode.Return || k == KeyCode.KeypadEnter) text += "\n";
			}
			return text;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		RightCommand = 309,
		RightApple = 309,
		LeftCommand = 310,
		LeftApple = 310,
		LeftWindows = 311,
		RightWindows = 312,
		AltGr = 313,
		Help = 315,
		Print = 316,
		SysReq = 317,
		Break = 318,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333
	}
}

// Part of the engine stand-in: immediate-mode GUI that draws nothing; text fields edit from the frame's typed text, buttons answer the mouse.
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

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public enum TextClipping
	{
		Overflow = 0,
		Clip = 1
	}

	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleAndCrop = 1,
		ScaleToFit = 2
	}

	public class Font : Object
	{
		public Material material { get; set; }
		public int fontSize { get; set; }
		public int lineHeight { get; set; }
	}

	[Serializable]
	public class RectOffset
	{
		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	[Serializable]
	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	[Serializable]
	public sealed class GUIContent
	{
		public static GUIContent none { get { return new GUIContent(""); } }

		public GUIContent()
		{
			text = "";
		}

		public GUIContent(string text)
		{
			this.text = text;
		}

		public GUIContent(Texture image)
		{
			this.image = image;
			text = "";
		}

		public GUIContent(string text, Texture image)
		{
			this.text = text;
			this.image = image;
		}

		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; }
	}

	[Serializable]
	public sealed class GUIStyle
	{
		public GUIStyle()
		{
			name = "";
			normal = new GUIStyleState();
			hover = new GUIStyleState();
			active = new GUIStyleState();
			focused = new GUIStyleState();
			onNormal = new GUIStyleState();
			onHover = new GUIStyleState();
			onActive = new GUIStyleState();
			onFocused = new GUIStyleState();
			padding = new RectOffset();
			margin = new RectOffset();
			border = new RectOffset();
			overflow = new RectOffset();
			stretchWidth = true;
		}

		public GUIStyle(GUIStyle other) : this()
		{
			if (other == null) return;
			name = other.name;
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			clipping = other.clipping;
			normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
			contentOffset = other.contentOffset;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }

		public string name { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
		public TextClipping clipping { get; set; }
		public GUIStyleState normal { get; set; }
		public GUIStyleState hover { get; set; }
		public GUIStyleState active { get; set; }
		public GUIStyleState focused { get; set; }
		public GUIStyleState onNormal { get; set; }
		public GUIStyleState onHover { get; set; }
		public GUIStyleState onActive { get; set; }
		public GUIStyleState onFocused { get; set; }
		public RectOffset padding { get; set; }
		public RectOffset margin { get; set; }
		public RectOffset border { get; set; }
		public RectOffset overflow { get; set; }
		public Vector2 contentOffset { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public bool stretchWidth { get; set; }
		public bool stretchHeight { get; set; }

		public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.2f; } }

		/// <summary>An estimate: no font is measured, each character is taken as 0.6 of the font size wide.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			int size = fontSize > 0 ? fontSize : 13;
			string text = content == null || content.text == null ? "" : content.text;
			return new Vector2(text.Length * size * 0.6f + padding.horizontal, lineHeight + padding.vertical);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			Vector2 size = CalcSize(content);
			if (!wordWrap || width <= 0f) return size.y;
			return Mathf.Max(1, Mathf.CeilToInt((size.x - padding.horizontal) / width)) * lineHeight + padding.vertical;
		}
	}

	public sealed class GUISkin : Object
	{
		public GUISkin()
		{
			box = new GUIStyle();
			label = new GUIStyle();
			textField = new GUIStyle();
			textArea = new GUIStyle();
			button = new GUIStyle();
			toggle = new GUIStyle();
			window = new GUIStyle();
		}

		public Font font { get; set; }
		public GUIStyle box { get; set; }
		public GUIStyle label { get; set; }
		public GUIStyle textField { get; set; }
		public GUIStyle textArea { get; set; }
		public GUIStyle button { get; set; }
		public GUIStyle toggle { get; set; }
		public GUIStyle window { get; set; }
	}

	public class GUI
	{
		static int controlCounter;
		static int keyboardFocus;
		static GUISkin m_Skin;

		static GUI()
		{
			Reset();
		}

		public static Color color { get; set; }
		public static Color backgroundColor { get; set; }
		public static Color contentColor { get; set; }
		public static bool enabled { get; set; }
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; }
		public static string tooltip { get; set; }

		public static GUISkin skin
		{
			get { return m_Skin; }
			set { m_Skin = value ?? new GUISkin(); }
		}

		internal static void Reset()
		{
			color = Color.white;
			backgroundColor = Color.white;
			contentColor = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
			m_Skin = new GUISkin();
			keyboardFocus = 0;
			controlCounter = 0;
		}

		internal static void BeginFrame()
		{
			controlCounter = 0;
			changed = false;
		}

		/// <summary>The mouse in GUI coordinates: from the top left, y down.</summary>
		static Vector2 Mouse()
		{
			Vector3 m = Input.mousePosition;
			return new Vector2(m.x, Screen.height - m.y);
		}

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }

		/// <summary>True when the left button is released over the button this frame.</summary>
		public static bool Button(Rect position, string text)
		{
			controlCounter++;
			return enabled && Input.GetMouseButtonUp(0) && position.Contains(Mouse());
		}

		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
		public static bool Button(Rect position, Texture image) { return Button(position, ""); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, ""); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, ""); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Button(position, ""); }

		public static bool Toggle(Rect position, bool value, string text)
		{
			if (Button(position, text))
			{
				changed = true;
				return !value;
			}
			return value;
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, text); }

		public static string TextField(Rect position, string text) { return TextField(position, text, -1, null); }
		public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text, maxLength, null); }
		public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }

		/// <summary>The field clicked last has the keyboard (the first one drawn, until a click); it takes the frame's typed text, '\b' deleting.</summary>
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			int id = ++controlCounter;
			if (text == null) text = "";
			if (Input.GetMouseButtonDown(0) && position.Contains(Mouse())) keyboardFocus = id;
			if (keyboardFocus == 0) keyboardFocus = id;
			if (keyboardFocus != id || !enabled) return text;
			string before = text;
			foreach (char ch in Input.inputString)
			{
				if (ch == '\b')
				{
					if (text.Length > 0) text = text.Substring(0, text.Length - 1);
				}
				else if (!char.IsControl(ch) && (maxLength < 0 || text.Length < maxLength))
				{
					text += ch;
				}
			}
			if (text != before) changed = true;
			return text;
		}

		public static string TextArea(Rect position, string text) { return TextField(position, text, -1, null); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }
		public static string PasswordField(Rect position, string password, char maskChar) { return TextField(position, password, -1, null); }
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition)
		{
			return false;
		}
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; }
		public Rect pixelInset { get; set; }
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; }
		public Material material { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public Color color { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Vector2 pixelOffset { get; set; }
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}
}

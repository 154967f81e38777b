using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text of a GUIObject. Its text id is looked up under the screen's localisation root and shown
/// as written when there is no such string; the glyphs come from the GUIFont of the font pack's
/// current font set and are placed in the object's screen rectangle.
/// </summary>
public class GUIObjectTextData
{
	public enum Alignment
	{
		LEFT,
		CENTRE,
		RIGHT
	}

	public enum Anchor
	{
		TOP,
		MIDDLE,
		BOTTOM
	}

	public enum Fitting
	{
		NONE,
		FIT_SMALLER,
		FIT
	}

	private GUIObject _owner;
	private string _text = string.Empty;
	private List<GUIFontSpriteData> _glyphs = new List<GUIFontSpriteData>();

	public GUIObjectTextData(GUIObject owner)
	{
		_owner = owner;
	}

	/// <summary>
	/// The text as shown, after localisation.
	/// </summary>
	public string text
	{
		get { return _text; }
	}

	internal void Initialise(bool force)
	{
		GUIEd_Object mono = _owner.monoObject;

		if (mono == null)
		{
			return;
		}

		_text = Resolve(mono.textid, _owner.localisationRoot);

		Layout(mono);
	}

	/// <summary>
	/// "Root/id" through the localisation facade; the id itself when that has no string.
	/// </summary>
	private static string Resolve(string textid, string localisationRoot)
	{
		if (string.IsNullOrEmpty(textid))
		{
			return string.Empty;
		}

		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;

		if (localisation == null)
		{
			return textid;
		}

		string path = string.IsNullOrEmpty(localisationRoot) ? textid : localisationRoot + "/" + textid;
		string localised = localisation.GetStringOrEmpty(path);

		return localised ?? textid;
	}

	private GUIFont FindFont(FontPack pack)
	{
		FontSet set = GUIFont.SelectFontSet(pack);
		GUILayoutFacade layout = Facades<GUILayoutFacade>.Instance;

		if (set == null || set.font == null || layout == null)
		{
			return null;
		}

		return layout.GetFont(set.font.name);
	}

	/// <summary>
	/// Places the glyphs line by line: words wrap at the rectangle's width when word wrap is on,
	/// lines are aligned across and the block is anchored down the rectangle. FIT_SMALLER shrinks
	/// the text until the block fits, FIT scales it to fit either way.
	/// </summary>
	private void Layout(GUIEd_Object mono)
	{
		_glyphs.Clear();

		GUIFont font = FindFont(_owner.fontPack != null ? _owner.fontPack : mono.fontPack);

		if (font == null || font.data._fontLineHeight == null)
		{
			return;
		}

		GUIFontCashedData data = font.data;
		Rect area = _owner.screenBounds;
		float fontLineHeight = (int)data._fontLineHeight;
		float scale = mono.textscaleAsPercentage ? mono.textscale * area.height / fontLineHeight : mono.textscale;
		float lineStep = fontLineHeight * mono.lineheight;

		List<string> lines = WrapLines(data, _text, mono.wordwrap ? area.width / scale : float.MaxValue);
		float blockWidth = 0;

		foreach (string line in lines)
		{
			blockWidth = Mathf.Max(blockWidth, LineWidth(data, line));
		}

		float blockHeight = lines.Count * lineStep;

		if (mono.textfitting != Fitting.NONE && blockWidth > 0 && blockHeight > 0)
		{
			float fitScale = Mathf.Min(area.width / blockWidth, area.height / blockHeight);

			if (mono.textfitting == Fitting.FIT || fitScale < scale)
			{
				scale = fitScale;
			}
		}

		float top = area.y;

		if (mono.textanchor == Anchor.MIDDLE)
		{
			top += (area.height - blockHeight * scale) * 0.5f;
		}
		else if (mono.textanchor == Anchor.BOTTOM)
		{
			top += area.height - blockHeight * scale;
		}

		for (int lineNumber = 0; lineNumber < lines.Count; lineNumber++)
		{
			string line = lines[lineNumber];
			float x = area.x;
			float width = LineWidth(data, line) * scale;

			if (mono.textalign == Alignment.CENTRE)
			{
				x += (area.width - width) * 0.5f;
			}
			else if (mono.textalign == Alignment.RIGHT)
			{
				x += area.width - width;
			}

			float y = top + lineNumber * lineStep * scale;

			for (int i = 0; i < line.Length; i++)
			{
				GUIFontChar c;

				if (!data._charDictionary.TryGetValue((short)line[i], out c))
				{
					continue;
				}

				Rect quad = new Rect(x + c.xoffset * scale, y + c.yoffset * scale, c.width * scale, c.height * scale);
				GUIFontSpriteData glyph = new GUIFontSpriteData(c.id, (ushort)c.xadvance, quad, new Rect(c.x, c.y, c.width, c.height), new Vector2(quad.x, quad.y), c.chnl, i, lineNumber, c.page);
				glyph._glyphRectScreen = quad;
				_glyphs.Add(glyph);
				x += c.xadvance * scale;
			}
		}
	}

	private static float LineWidth(GUIFontCashedData data, string line)
	{
		float width = 0;
		GUIFontChar c;

		foreach (char character in line)
		{
			if (data._charDictionary.TryGetValue((short)character, out c))
			{
				width += c.xadvance;
			}
		}

		return width;
	}

	private static List<string> WrapLines(GUIFontCashedData data, string text, float maxWidth)
	{
		List<string> lines = new List<string>();

		foreach (string paragraph in text.Split('\n'))
		{
			string line = string.Empty;

			foreach (string word in paragraph.Split(' '))
			{
				string candidate = line.Length == 0 ? word : line + " " + word;

				if (line.Length > 0 && LineWidth(data, candidate) > maxWidth)
				{
					lines.Add(line);
					line = word;
				}
				else
				{
					line = candidate;
				}
			}

			lines.Add(line);
		}

		return lines;
	}
}

using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// A bitmap font, a child of the layout's "fonts" node: its name is the name of the BMFont text
/// asset, which comes from the binder's font packs or from Resources at "file". The glyph table is
/// read at layout construction and the page textures are mapped once localisation has loaded.
/// </summary>
public class GUIFont : Neuron
{
	private static int s_fontSetIndex = -1;
	private static List<FontPack> s_fontPacks;

	public string _pFontName;

	private GUIFontCashedData _data = new GUIFontCashedData();
	private FontSet _fontSet;

	public GUIFont(Neuron parent, CreationParameters parameters)
		: base(parent, parameters)
	{
		_pFontName = getName();
	}

	/// <summary>
	/// Keeps the font packs the fonts take their data and pages from. A font set index of -1 follows
	/// the localisation's current font set; any other index always uses that set of a pack.
	/// </summary>
	public static void StaticInitialise(int fontSetIndex, List<FontPack> fonts)
	{
		s_fontSetIndex = fontSetIndex;
		s_fontPacks = fonts;
	}

	internal static FontSet SelectFontSet(FontPack pack)
	{
		if (pack == null || pack.fontsets == null || pack.fontsets.Length == 0)
		{
			return null;
		}

		if (s_fontSetIndex >= 0 && s_fontSetIndex < pack.fontsets.Length)
		{
			return pack.fontsets[s_fontSetIndex];
		}

		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;

		if (localisation != null)
		{
			foreach (FontSet set in pack.fontsets)
			{
				if (set.name == localisation.CurrentFontSet)
				{
					return set;
				}
			}
		}

		return pack.fontsets[0];
	}

	internal GUIFontCashedData data
	{
		get { return _data; }
	}

	public void LoadAndInitialise()
	{
		_fontSet = null;
		TextAsset asset = null;

		if (s_fontPacks != null)
		{
			foreach (FontPack pack in s_fontPacks)
			{
				if (pack == null || pack.fontsets == null)
				{
					continue;
				}

				foreach (FontSet set in pack.fontsets)
				{
					if (set.font != null && set.font.name == _pFontName)
					{
						_fontSet = set;
						asset = set.font;
					}
				}
			}
		}

		Neuron file = tryGetChild("file");

		if (asset == null && file != null)
		{
			asset = Resources.Load(file.Text, typeof(TextAsset)) as TextAsset;
		}

		if (asset == null)
		{
			Debug.LogWarning("GUIFont: no font data for " + _pFontName);
			return;
		}

		Parse(asset.text);
	}

	/// <summary>
	/// Maps each page to its texture in the font set, when it has one.
	/// </summary>
	public void Initialise()
	{
		_data._pageDictionary.Clear();
		int pages = _data._fontPages == null ? 1 : (int)_data._fontPages;

		for (int i = 0; i < pages; i++)
		{
			_data._pageDictionary[(byte)i] = (_fontSet != null && _fontSet.textures != null && i < _fontSet.textures.Length) ? _fontSet.textures[i] : null;
		}
	}

	/// <summary>
	/// Reads the BMFont text format: "tag key=value key="value" ..." lines.
	/// </summary>
	private void Parse(string text)
	{
		_data.ClearCashedData();
		_data._fontName = _pFontName;

		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.Trim();

			if (line.Length == 0)
			{
				continue;
			}

			int space = line.IndexOf(' ');
			string tag = space < 0 ? line : line.Substring(0, space);
			Dictionary<string, string> values = ReadPairs(space < 0 ? string.Empty : line.Substring(space + 1));

			switch (tag)
			{
				case "info":
					_data._fontSize = ReadInt(values, "size");
					_data._fontBold = ReadInt(values, "bold");
					_data._fontItalic = ReadInt(values, "italic");
					_data._fontCharset = values.ContainsKey("charset") ? values["charset"] : null;
					_data._fontUnicode = ReadInt(values, "unicode");
					_data._fontStretchH = ReadInt(values, "stretchH");
					_data._fontSmooth = ReadInt(values, "smooth");
					_data._fontOutline = ReadInt(values, "outline");
					break;

				case "common":
					_data._fontLineHeight = ReadInt(values, "lineHeight");
					_data._fontBase = ReadInt(values, "base");
					_data._fontScaleW = ReadInt(values, "scaleW");
					_data._fontScaleH = ReadInt(values, "scaleH");
					_data._fontPages = ReadInt(values, "pages");
					_data._fontPacked = ReadInt(values, "packed");
					_data._fontAlphaChnl = ReadInt(values, "alphaChnl");
					_data._fontRedChnl = ReadInt(values, "redChnl");
					_data._fontGreenChnl = ReadInt(values, "greenChnl");
					_data._fontBlueChnl = ReadInt(values, "blueChnl");
					break;

				case "chars":
					_data._fontCharCount = ReadInt(values, "count");
					break;

				case "distance":
					_data._fontDistance = ReadInt(values, "spread");
					break;

				case "char":
					GUIFontChar c = new GUIFontChar();
					c.id = (short)ReadInt(values, "id");
					c.x = (ushort)ReadInt(values, "x");
					c.y = (ushort)ReadInt(values, "y");
					c.width = (ushort)ReadInt(values, "width");
					c.height = (ushort)ReadInt(values, "height");
					c.xoffset = (short)ReadInt(values, "xoffset");
					c.yoffset = (short)ReadInt(values, "yoffset");
					c.xadvance = (short)ReadInt(values, "xadvance");
					c.page = (byte)ReadInt(values, "page");
					c.chnl = (byte)ReadInt(values, "chnl");
					_data._charDictionary[c.id] = c;
					break;
			}
		}
	}

	private static Dictionary<string, string> ReadPairs(string text)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		int i = 0;

		while (i < text.Length)
		{
			int equals = text.IndexOf('=', i);

			if (equals < 0)
			{
				break;
			}

			string key = text.Substring(i, equals - i).Trim();
			int start = equals + 1;
			int end;
			string value;

			if (start < text.Length && text[start] == '"')
			{
				end = text.IndexOf('"', start + 1);
				end = end < 0 ? text.Length : end;
				value = text.Substring(start + 1, end - start - 1);
				end++;
			}
			else
			{
				end = text.IndexOf(' ', start);
				end = end < 0 ? text.Length : end;
				value = text.Substring(start, end - start);
			}

			values[key] = value;
			i = end + 1;
		}

		return values;
	}

	private static int ReadInt(Dictionary<string, string> values, string key)
	{
		string value;
		int result;

		if (values.TryGetValue(key, out value))
		{
			int comma = value.IndexOf(',');
			int.TryParse(comma < 0 ? value : value.Substring(0, comma), out result);
			return result;
		}

		return 0;
	}
}

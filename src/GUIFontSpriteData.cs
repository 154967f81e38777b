/*
 * Holds per-glyph placement data for laid-out text, and a reusable cache of font-wide values and
 * glyph and page lookups. GUIFontSpriteData bundles one character's id and width, its quad and UV
 * rectangles, page and channel, its place in the text and an optional GameObject.
 * GUIFontCashedData keeps font-wide values as boxed objects, plus dictionaries from character id
 * to GUIFontChar and from page number to Texture. ClearCashedData empties it so the same instance
 * can hold another font.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIFontSpriteData
{
#region Fields

	public int		_charNumber;
	public int		_lineNumber;
	
	public byte		_pageNumber;
	public byte		_channelNumber;

	public byte		_yOffset;
	
	public Rect		_uvCoOrds;
	public Rect		_quadCoOrds;

	public short	_charId;
	public ushort	_charWidth;
	
	public Vector2	_worldCoOrds;
	
	public GameObject	_gameObject;

	public Rect _glyphRectWorld;
	public Rect _glyphRectScreen;
	
	public byte _break;
#endregion
	
	/// <summary>
	/// Sets numeric fields to zero and rectangles and vectors to empty values, except _charId,
	/// which starts at -1. The glyph rectangles keep their default empty Rect.
	/// </summary>
	internal GUIFontSpriteData()
	{
		_charNumber	 		= 0;
		_lineNumber	 		= 0;
		
		_pageNumber 		= 0;
		_channelNumber 		= 0;
		
		_yOffset			= 0;
		
		_uvCoOrds			= new Rect();
		_quadCoOrds			= new Rect();
		
		_charId				= -1;
		_charWidth			= 0;
		
		_worldCoOrds		= new Vector2();
		_gameObject			= null;
		
		_break				= 0;
	}
	
	public GUIFontSpriteData(short charId, ushort charWidth, Rect quadCoOrds, Rect uvCoOrds, Vector2 worldCoOrds, byte channelNum, int charNum=0, int lineNum=0, byte pageNum=0, byte yOffset = 0)
	{
		_charNumber = charNum;
		_lineNumber	= lineNum;
		
		_pageNumber 		= pageNum;
		_channelNumber 		= channelNum;
		
		_yOffset			= yOffset;
		
		_uvCoOrds		= uvCoOrds;
		_quadCoOrds		= quadCoOrds;
		
		_charId			= charId;
		_charWidth		= charWidth;
		
		_worldCoOrds	= worldCoOrds;
		_gameObject		= null;
		
		_break				= 0;		
	}
}

internal class GUIFontCashedData
{
	#region Fields
	
	internal string  _fontName;
	
	internal string  _fontCharset;
	/// <summary>
	/// Each value is boxed, so it stays null until assigned and readers must cast it to the stored
	/// type.
	/// </summary>
	internal object  _fontSize;
	internal object  _fontBold;
	internal object  _fontItalic;
	internal object  _fontUnicode;
	internal object  _fontStretchH;
	internal object  _fontSmooth;
	internal object  _fontOutline;
	
	internal object  _fontLineHeight;
	internal object  _fontBase;
	internal object  _fontScaleW;
	internal object  _fontScaleH;
	internal object  _fontPacked;
	internal object  _fontPages;
	internal object  _fontAlphaChnl;
	internal object  _fontRedChnl;
	internal object  _fontGreenChnl;
	internal object  _fontBlueChnl;
	internal object  _fontCharCount;
	
	internal object  _fontDistance;
	
	internal Dictionary<short, GUIFontChar> _charDictionary;
	internal Dictionary<byte, Texture> _pageDictionary;
	
	#endregion
	
	/// <summary>
	/// Both dictionaries are created before ClearCashedData runs, since it calls Clear on them.
	/// </summary>
	internal GUIFontCashedData()
	{
		_charDictionary	= new Dictionary<short, GUIFontChar>();
		_pageDictionary	= new Dictionary<byte, Texture>();
		
		ClearCashedData();
	}
	
	/// <summary>
	/// Nulls every value but keeps both dictionary instances, only emptying them, so references
	/// held elsewhere see the emptied collections.
	/// </summary>
	internal void ClearCashedData()
	{
		_fontName = null;
		
		_fontCharset 	= null;
		_fontSize		= null;
		_fontBold		= null;
		_fontItalic		= null;
		_fontUnicode	= null;
		_fontStretchH	= null;
		_fontSmooth		= null;
		_fontOutline	= null;
		
		_fontLineHeight	= null;
		_fontBase		= null;
		_fontScaleW		= null;
		_fontScaleH		= null;
		_fontPacked		= null;
		_fontPages		= null;
		_fontAlphaChnl	= null;
		_fontRedChnl	= null;
		_fontGreenChnl	= null;
		_fontBlueChnl	= null;
		_fontCharCount	= null;
		
		_fontDistance	= null;
		
		_charDictionary.Clear();
		_pageDictionary.Clear();
	}
	
}

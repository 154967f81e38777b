/// <summary>
/// One "char" line of a BMFont text file: the glyph's place on its page, its draw offset and its
/// advance, all in font pixels.
/// </summary>
public class GUIFontChar
{
	public short id;
	public ushort x;
	public ushort y;
	public ushort width;
	public ushort height;
	public short xoffset;
	public short yoffset;
	public short xadvance;
	public byte page;
	public byte chnl;
}

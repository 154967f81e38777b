using System.Xml;

namespace DeepThought
{
	/// <summary>
	/// Parses the tree's XML. The element and attribute names share one name table while the tree
	/// is loading; Release drops it once start-up is over.
	/// </summary>
	public static class Xml
	{
		static XmlNameTable _names;

		internal static XmlElement Parse(string xml)
		{
			if (_names == null) _names = new NameTable();
			XmlDocument document = new XmlDocument(_names);
			document.XmlResolver = null;
			document.LoadXml(xml.Trim('\uFEFF', ' ', '\t', '\r', '\n'));
			return document.DocumentElement;
		}

		public static void Release()
		{
			_names = null;
		}
	}
}

using System.Xml;

namespace DeepThought
{
	/// <summary>
	/// What a node is made from: its name, factory key, first value or XML element, and the object
	/// handed to add(xml, param).
	/// </summary>
	public class CreationParameters
	{
		public string name;
		public object param;

		internal string key;
		internal string value;
		internal XmlElement element;
	}
}

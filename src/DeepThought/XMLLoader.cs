using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// On initialise, loads the Resources XML file its value names (e.g. "Localisation/strings")
	/// through DeepThoughtBehaviour's XMLLoaderBehaviour, adds it under its own parent, calls
	/// HandleLoadComplete, sends initialise down the loaded nodes and tells the parent
	/// xmlLoadComplete{xml} with a reference to them.
	/// </summary>
	public class XMLLoader : Neuron
	{
		private bool _started;

		public XMLLoader(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}

		public override void onMessage(Neuron messageItem, Neuron resultItem)
		{
			base.onMessage(messageItem, resultItem);
			if (messageItem.getName() != INITIALISE_STRING || _started) return;
			_started = true;

			DeepThoughtBehaviour host = DeepThoughtBehaviour.Instance;
			if (host != null && host.XMLLoader != null)
			{
				host.XMLLoader.Load(this, Text);
			}
			else
			{
				TextAsset asset = Resources.Load(Text) as TextAsset;
				Loaded(asset == null ? null : asset.text);
			}
		}

		internal void Loaded(string xml)
		{
			if (!Alive) return;
			if (xml == null)
			{
				Debug.LogWarning("XMLLoader '" + getPath() + "' could not load '" + Text + "'");
				return;
			}
			Neuron parent = getParent();
			Neuron child = parent.add(PreprocessXML(xml));
			HandleLoadComplete(parent, child);
			if (child.Alive) child.message(Extensions.CreateMessage(INITIALISE_STRING, DOWN_STRING));

			Neuron complete = Extensions.CreateMessage("xmlLoadComplete");
			complete.addChild("xml").getValue().setNeuron(child);
			parent.message(complete);
		}

		protected virtual void HandleLoadComplete(Neuron parent, Neuron child)
		{
		}

		/// <summary>
		/// Makes text from a file or a server ready to parse: drops a byte order mark, the leading
		/// white space and the XML declaration.
		/// </summary>
		public static string PreprocessXML(string xml)
		{
			if (xml == null) return null;
			xml = xml.Trim('\uFEFF', ' ', '\t', '\r', '\n');
			if (xml.StartsWith("<?xml"))
			{
				int end = xml.IndexOf("?>");
				if (end >= 0) xml = xml.Substring(end + 2).TrimStart();
			}
			return xml;
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// A named, typed node of the tree. It holds a list of values (index 0 is the main one), its
	/// children in document order, receives messages through onMessage and hears of changes below it
	/// through onChange. The constructor attaches the node and builds its XML children before a
	/// subclass constructor body runs.
	/// </summary>
	public class Neuron : IEnumerable<Neuron>, IDisposable
	{
		public const string INITIALISE_STRING = "initialise";
		public const string TICK_STRING = "tick";
		public const string DOWN_STRING = "down";
		public const string UP_STRING = "up";
		public const string ACTIVATE_STRING = "activate";
		public const string DEACTIVATE_STRING = "deactivate";
		public const string INTERACTIVE_STRING = "interactive";
		public const string NONINTERACTIVE_STRING = "noninteractive";
		public const string ENABLED_STRING = "enabled";

		internal const string DIRECTION_STRING = "direction";
		internal const string DEFAULT_KEY = "node";

		// Above zero while XML is being turned into nodes; onChange is not raised then.
		static int _building = 0;

		protected string name;
		string _key;
		Neuron _parent;
		bool _alive = true;
		readonly List<Neuron> _children = new List<Neuron>();
		readonly List<Value> _values = new List<Value>();

		#region Construction
		public Neuron(Neuron parent) : this(parent, null)
		{
		}

		public Neuron(Neuron parent, CreationParameters parameters)
		{
			XmlElement element = null;
			string value = null;
			if (parameters != null)
			{
				name = parameters.name;
				_key = parameters.key;
				element = parameters.element;
				value = parameters.value;
			}
			if (_key == null) _key = DEFAULT_KEY;
			if (name == null) name = _key;

			if (element != null)
			{
				foreach (string v in valuesOf(element)) _values.Add(new Value(this, v));
			}
			else if (value != null)
			{
				_values.Add(new Value(this, value));
			}
			if (_values.Count == 0) _values.Add(new Value(this, string.Empty));

			if (parent != null) parent.attach(this);

			if (element != null) buildChildren(element);
		}

		/// <summary>
		/// The values an element gives: "value" or else its text, then each entry of "values".
		/// </summary>
		static List<string> valuesOf(XmlElement element)
		{
			List<string> values = new List<string>();
			XmlAttribute valueAttribute = element.Attributes["value"];
			if (valueAttribute != null)
			{
				values.Add(valueAttribute.Value);
			}
			else
			{
				string text = null;
				foreach (XmlNode node in element.ChildNodes)
				{
					if (node is XmlText || node is XmlCDataSection) text += node.Value;
				}
				if (text != null) values.Add(text);
			}
			XmlAttribute valuesAttribute = element.Attributes["values"];
			if (valuesAttribute != null)
			{
				foreach (string v in valuesAttribute.Value.Split(',')) values.Add(v.Trim());
			}
			return values;
		}

		void buildChildren(XmlElement element)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (isReservedAttribute(attribute.Name)) continue;
				CreationParameters p = new CreationParameters();
				p.name = attribute.Name;
				p.value = attribute.Value;
				new Neuron(this, p);
			}
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child != null) build(child, this, null);
			}
		}

		static bool isReservedAttribute(string attributeName)
		{
			return attributeName == "name" || attributeName == "value" || attributeName == "values" || attributeName.StartsWith("xmlns");
		}

		/// <summary>
		/// Makes the node for one element through the factory: the element name is the key.
		/// </summary>
		internal static Neuron build(XmlElement element, Neuron parent, object param)
		{
			CreationParameters p = new CreationParameters();
			p.key = element.Name;
			XmlAttribute nameAttribute = element.Attributes["name"];
			p.name = nameAttribute != null ? nameAttribute.Value : element.Name;
			p.element = element;
			p.param = param;
			return NeuronFactoryStore.create(p.key, parent, p);
		}

		/// <summary>The engine's lookup, for nodes that reach scene objects (GameFacade clears turrets).</summary>
		protected static UnityEngine.Object[] FindObjectsOfType(Type type)
		{
			return UnityEngine.Object.FindObjectsOfType(type);
		}

		public static Neuron generate(string xml)
		{
			return generate(xml, null);
		}

		public static Neuron generate(string xml, Neuron parent)
		{
			return generate(xml, parent, null);
		}

		static Neuron generate(string xml, Neuron parent, object param)
		{
			XmlElement element = Xml.Parse(xml);
			_building++;
			try
			{
				return build(element, parent, param);
			}
			finally
			{
				_building--;
			}
		}

		void attach(Neuron child)
		{
			if (child._parent != null) child._parent._children.Remove(child);
			child._parent = this;
			_children.Add(child);
		}
		#endregion

		#region Tree
		public string getName()
		{
			return name;
		}

		public Neuron getParent()
		{
			return _parent;
		}

		public Neuron getRoot()
		{
			Neuron n = this;
			while (n._parent != null) n = n._parent;
			return n;
		}

		/// <summary>
		/// The path from the root, e.g. "/config/googleIAB"; the root itself gives "".
		/// </summary>
		public string getPath()
		{
			if (_parent == null) return string.Empty;
			return _parent.getPath() + "/" + name;
		}

		public bool Alive
		{
			get { return _alive; }
		}

		public int numChildren
		{
			get { return _children.Count; }
		}

		public Neuron getChild(int index)
		{
			if (index < 0 || index >= _children.Count) return null;
			return _children[index];
		}

		public void getChildren(List<Neuron> result)
		{
			result.AddRange(_children);
		}

		public void getChildren(string typeKey, List<Neuron> result)
		{
			foreach (Neuron child in _children)
			{
				if (child._key == typeKey) result.Add(child);
			}
		}

		/// <summary>
		/// Iterates over a copy of the children, so the loop body may add or kill nodes.
		/// </summary>
		public IEnumerator<Neuron> GetEnumerator()
		{
			return new List<Neuron>(_children).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		#region Lookup
		public Neuron getChild(string childName)
		{
			return getChild(childName, false);
		}

		public Neuron getChild(string childName, bool create)
		{
			Neuron child = tryGetChild(childName);
			if (child == null)
			{
				if (create) return addChild(childName);
				Debug.LogWarning("Neuron '" + getPath() + "' has no child '" + childName + "'");
			}
			return child;
		}

		public Neuron tryGetChild(string childName)
		{
			foreach (Neuron child in _children)
			{
				if (child.name == childName) return child;
			}
			return null;
		}

		public Neuron getNeuron(string path)
		{
			return getNeuron(path, false);
		}

		public Neuron getNeuron(string path, bool create)
		{
			Neuron n = find(path, create);
			if (n == null) Debug.LogWarning("Neuron '" + getPath() + "' could not find '" + path + "'");
			return n;
		}

		public Neuron tryGetNeuron(string path)
		{
			return find(path, false);
		}

		/// <summary>
		/// Follows a "/" separated path; a leading "/" starts at the root and ".." steps up.
		/// </summary>
		Neuron find(string path, bool create)
		{
			if (path == null) return null;
			Neuron n = path.StartsWith("/") ? getRoot() : this;
			foreach (string segment in path.Split('/'))
			{
				if (segment.Length == 0) continue;
				Neuron next = segment == ".." ? n._parent : n.tryGetChild(segment);
				if (next == null)
				{
					if (!create || segment == "..") return null;
					next = n.addChild(segment);
				}
				n = next;
			}
			return n;
		}

		/// <summary>
		/// The neuron this node's value refers to: one set in code, or the path it holds.
		/// </summary>
		public Neuron NeuronRef
		{
			get { return getValue().getNeuron(); }
		}

		public Neuron getNeuronRef(string child)
		{
			Neuron n = tryGetNeuron(child);
			return n == null ? null : n.NeuronRef;
		}

		public void GetRefValue(out string value)
		{
			Neuron n = NeuronRef;
			value = n == null ? string.Empty : n.Text;
		}
		#endregion

		#region Values
		public Value getValue()
		{
			return _values[0];
		}

		public Value tryGetValue(int index)
		{
			if (index < 0 || index >= _values.Count) return null;
			return _values[index];
		}

		public Value Value
		{
			get { return _values[0]; }
		}

		public string Text
		{
			get { return getValue().getText(); }
			set { getValue().setText(value); }
		}

		public bool Boolean
		{
			get { return getValue().getBoolean(); }
			set { getValue().setText(value ? "true" : "false"); }
		}

		public float Number
		{
			get { return getValue().getNumber(); }
			set { getValue().setText(value.ToString(CultureInfo.InvariantCulture)); }
		}

		public string getText(string child)
		{
			Neuron n = tryGetNeuron(child);
			return n == null ? null : n.Text;
		}

		public bool getBoolean(string child)
		{
			Neuron n = tryGetNeuron(child);
			return n != null && n.Boolean;
		}

		public float getNumber(string child)
		{
			Neuron n = tryGetNeuron(child);
			return n == null ? 0f : n.Number;
		}

		public void setValue(string child, float value)
		{
			find(child, true).Number = value;
		}

		public void setValue(string child, bool value)
		{
			find(child, true).Boolean = value;
		}

		public void setValue(string child, string value)
		{
			find(child, true).Text = value;
		}

		/// <summary>
		/// Returns the child, creating it with the default value if it is missing.
		/// </summary>
		public Neuron VerifyProperty(string child, float defaultValue)
		{
			Neuron n = tryGetNeuron(child);
			if (n == null) setValue(child, defaultValue);
			return tryGetNeuron(child);
		}

		public Neuron VerifyProperty(string child, bool defaultValue)
		{
			Neuron n = tryGetNeuron(child);
			if (n == null) setValue(child, defaultValue);
			return tryGetNeuron(child);
		}

		public Neuron VerifyProperty(string child, string defaultValue)
		{
			Neuron n = tryGetNeuron(child);
			if (n == null) setValue(child, defaultValue);
			return tryGetNeuron(child);
		}

		internal virtual string encodeText(string text)
		{
			return text;
		}

		internal virtual string decodeText(string text)
		{
			return text;
		}
		#endregion

		#region Building the tree
		public Neuron add(string xml)
		{
			return generate(xml, this, null);
		}

		public Neuron add(string xml, object param)
		{
			return generate(xml, this, param);
		}

		/// <summary>
		/// Moves an existing node, with its subtree, under this one.
		/// </summary>
		public Neuron add(Neuron child)
		{
			attach(child);
			return child;
		}

		public Neuron addChild(string childName)
		{
			return Extensions.CreateNode(childName, DEFAULT_KEY, this);
		}

		public Neuron addChild(string childName, string value)
		{
			return Extensions.CreateNode(childName, DEFAULT_KEY, this, value);
		}

		public Neuron addChild(string typeKey, string childName, string value)
		{
			return Extensions.CreateNode(childName, typeKey, this, value);
		}

		/// <summary>
		/// Adds a child holding the JSON text as nodes: object members by name, array items by index.
		/// </summary>
		public Neuron addJson(string childName, string json)
		{
			Neuron child = addChild(childName);
			using (System.Text.Json.JsonDocument document = System.Text.Json.JsonDocument.Parse(json))
			{
				_building++;
				try
				{
					child.readJson(document.RootElement);
				}
				finally
				{
					_building--;
				}
			}
			return child;
		}

		void readJson(System.Text.Json.JsonElement json)
		{
			switch (json.ValueKind)
			{
				case System.Text.Json.JsonValueKind.Object:
					foreach (System.Text.Json.JsonProperty property in json.EnumerateObject())
					{
						addChild(property.Name).readJson(property.Value);
					}
					break;
				case System.Text.Json.JsonValueKind.Array:
					int i = 0;
					foreach (System.Text.Json.JsonElement item in json.EnumerateArray())
					{
						addChild((i++).ToString(CultureInfo.InvariantCulture)).readJson(item);
					}
					break;
				case System.Text.Json.JsonValueKind.String:
					Text = json.GetString();
					break;
				case System.Text.Json.JsonValueKind.Null:
					break;
				default:
					Text = json.GetRawText();
					break;
			}
		}

		/// <summary>
		/// Merges the children of the XML's root element into this node by name, recursively: missing
		/// nodes are added, and a value is taken only where this node's value is empty.
		/// </summary>
		public void merge(string xml)
		{
			XmlElement element = Xml.Parse(xml);
			_building++;
			try
			{
				mergeChildren(element);
			}
			finally
			{
				_building--;
			}
		}

		public void merge(Neuron source)
		{
			merge(source.toXml().ToString());
		}

		void mergeChildren(XmlElement element)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (isReservedAttribute(attribute.Name)) continue;
				Neuron child = tryGetChild(attribute.Name);
				if (child == null) addChild(attribute.Name, attribute.Value);
				else if (string.IsNullOrEmpty(child.Text)) child.Text = attribute.Value;
			}
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement childElement = node as XmlElement;
				if (childElement == null) continue;
				XmlAttribute nameAttribute = childElement.Attributes["name"];
				Neuron child = tryGetChild(nameAttribute != null ? nameAttribute.Value : childElement.Name);
				if (child == null)
				{
					build(childElement, this, null);
					continue;
				}
				List<string> values = valuesOf(childElement);
				if (string.IsNullOrEmpty(child.Text) && values.Count > 0 && values[0].Length > 0)
				{
					child._values.Clear();
					foreach (string v in values) child._values.Add(new Value(child, v));
				}
				child.mergeChildren(childElement);
			}
		}

		/// <summary>
		/// The node and its subtree in the tree's own XML format.
		/// </summary>
		internal XElement toXml()
		{
			XElement element = new XElement(XmlConvert.EncodeName(_key));
			element.SetAttributeValue("name", name);
			element.SetAttributeValue("value", getValue().getText());
			if (_values.Count > 1)
			{
				List<string> more = new List<string>();
				for (int i = 1; i < _values.Count; ++i) more.Add(_values[i].getText());
				element.SetAttributeValue("values", string.Join(",", more.ToArray()));
			}
			foreach (Neuron child in _children) element.Add(child.toXml());
			return element;
		}
		#endregion

		#region Messages and changes
		public void message(string xml)
		{
			message(generate(xml));
		}

		/// <summary>
		/// Delivers the message to this node at once; with direction "down" then to every descendant
		/// in document order, with "up" to each ancestor. The message node is not changed.
		/// </summary>
		public void message(Neuron messageItem)
		{
			Neuron resultItem = new Neuron(null);
			deliver(messageItem, resultItem);
			Neuron direction = messageItem.tryGetChild(DIRECTION_STRING);
			string d = direction == null ? null : direction.Text;
			if (d == DOWN_STRING)
			{
				sendDown(messageItem, resultItem);
			}
			else if (d == UP_STRING)
			{
				for (Neuron n = _parent; n != null; n = n._parent) n.deliver(messageItem, resultItem);
			}
		}

		void sendDown(Neuron messageItem, Neuron resultItem)
		{
			foreach (Neuron child in _children.ToArray())
			{
				if (!child._alive) continue;
				child.deliver(messageItem, resultItem);
				child.sendDown(messageItem, resultItem);
			}
		}

		internal virtual void deliver(Neuron messageItem, Neuron resultItem)
		{
			if (messageItem.name == "setAlive") _alive = messageItem.getBoolean("alive");
			onMessage(messageItem, resultItem);
		}

		public virtual void onMessage(Neuron messageItem, Neuron resultItem)
		{
		}

		/// <summary>
		/// Called when a value of this node ("") or of a node below it (its relative path) changes.
		/// Returning true stops the change from going further up.
		/// </summary>
		public virtual bool onChange(string changePath)
		{
			return false;
		}

		internal void changed()
		{
			if (_building > 0) return;
			string path = string.Empty;
			for (Neuron n = this; n != null; n = n._parent)
			{
				if (n.onChange(path)) return;
				path = path.Length == 0 ? n.name : n.name + "/" + path;
			}
		}
		#endregion

		#region Lifetime
		/// <summary>
		/// Ends the node and its subtree and takes it out of its parent.
		/// </summary>
		public virtual void kill()
		{
			_alive = false;
			foreach (Neuron child in _children.ToArray()) child.kill();
			if (_parent != null) _parent._children.Remove(this);
		}

		public void Dispose()
		{
			if (_alive) kill();
			_children.Clear();
		}
		#endregion
	}
}

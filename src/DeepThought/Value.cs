using System.Globalization;

namespace DeepThought
{
	/// <summary>
	/// One value of a neuron: text, or a live neuron it refers to. Text that is a path also refers
	/// to the neuron at that path, seen from the owning node.
	/// </summary>
	public class Value
	{
		readonly Neuron _owner;
		string _text;
		Neuron _neuron;

		internal Value(Neuron owner, string text)
		{
			_owner = owner;
			_text = owner.encodeText(text);
		}

		public string getText()
		{
			if (_neuron != null) return _neuron.getPath();
			return _owner.decodeText(_text);
		}

		public void setText(string text)
		{
			_neuron = null;
			_text = _owner.encodeText(text);
			_owner.changed();
		}

		internal void setNeuron(Neuron neuron)
		{
			_neuron = neuron;
			_text = _owner.encodeText(string.Empty);
			_owner.changed();
		}

		public bool getBoolean()
		{
			string text = getText();
			if (text == null) return false;
			text = text.Trim();
			return string.Compare(text, "true", true, CultureInfo.InvariantCulture) == 0 || text == "1";
		}

		public float getNumber()
		{
			float number;
			string text = getText();
			if (text != null && float.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
			return 0f;
		}

		public Neuron getNeuron()
		{
			if (_neuron != null) return _neuron;
			string path = getText();
			if (string.IsNullOrEmpty(path)) return null;
			return _owner.tryGetNeuron(path);
		}

		public string String
		{
			get { return getText(); }
		}

		public bool Bool
		{
			get { return getBoolean(); }
		}

		public int Int
		{
			get
			{
				int number;
				string text = getText();
				if (text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return number;
				return (int)getNumber();
			}
		}
	}
}

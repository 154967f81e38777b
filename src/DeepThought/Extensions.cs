/*
 * Builds nodes from code. Every CreateNode overload ends in the four-argument one, which lets
 * NeuronFactoryStore choose the class from the type key, while messages are plain parentless
 * Neurons made without the factory.
 */
using System.Xml.Linq;
using DeepThought;

public static class Extensions
{
	public static Neuron CreateMessage(string name)
	{
		CreationParameters p = new CreationParameters();
		p.name = name;
		return new Neuron(null, p);
	}

	public static Neuron CreateMessage(string name, string direction)
	{
		Neuron message = CreateMessage(name);
		// Neuron.message reads this child to send the message "down" or "up".
		message.addChild(Neuron.DIRECTION_STRING, direction);
		return message;
	}

	public static Neuron CreateNode(string name, string typeKey)
	{
		return CreateNode(name, typeKey, null, null);
	}

	public static Neuron CreateNode(string name, string typeKey, Neuron parent)
	{
		return CreateNode(name, typeKey, parent, null);
	}

	public static Neuron CreateNode(string name, string typeKey, Neuron parent, string value)
	{
		CreationParameters p = new CreationParameters();
		p.name = name;
		p.key = typeKey;
		p.value = value;
		return NeuronFactoryStore.create(typeKey, parent, p);
	}

	/// <summary>
	/// The XML indented for reading; text that is not one XML element comes back as it was.
	/// </summary>
	public static string PrintFormatXML(this string xml)
	{
		try
		{
			return XElement.Parse(xml).ToString();
		}
		catch (System.Xml.XmlException)
		{
			// Parse failures return the input unchanged.
			return xml;
		}
	}
}

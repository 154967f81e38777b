using System;
using System.Collections.Generic;

namespace DeepThought
{
	/// <summary>
	/// Maps the factory keys (XML element names) to types; applicationFactory builds the type. A key
	/// nobody registered, or a type the factory cannot build, gives a plain Neuron.
	/// </summary>
	public static class NeuronFactoryStore
	{
		public static Func<Type, Neuron, CreationParameters, Neuron> applicationFactory;

		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		public static void add<T>(string key) where T : Neuron
		{
			_types[key] = typeof(T);
		}

		internal static Neuron create(string key, Neuron parent, CreationParameters parameters)
		{
			Type type;
			Neuron neuron = null;
			if (key != null && applicationFactory != null && _types.TryGetValue(key, out type))
			{
				neuron = applicationFactory(type, parent, parameters);
			}
			return neuron ?? new Neuron(parent, parameters);
		}
	}
}

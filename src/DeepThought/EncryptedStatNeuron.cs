using System;
using System.Security.Cryptography;
using System.Text;

namespace DeepThought
{
	/// <summary>
	/// A StatNeuron whose values are held AES-encrypted in memory, under a key and IV made for this
	/// instance.
	/// </summary>
	public class EncryptedStatNeuron : StatNeuron
	{
		private readonly Aes _aes = Aes.Create();

		public EncryptedStatNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}

		internal override string encodeText(string text)
		{
			if (text == null) return null;
			return Convert.ToBase64String(_aes.EncryptCbc(Encoding.UTF8.GetBytes(text), _aes.IV));
		}

		internal override string decodeText(string text)
		{
			if (text == null) return null;
			return Encoding.UTF8.GetString(_aes.DecryptCbc(Convert.FromBase64String(text), _aes.IV));
		}
	}
}

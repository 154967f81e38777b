using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-CBC with PKCS7 padding over UTF-8 text, carried as Base64 so it fits a form field or an XML
/// element. The key string is hashed with SHA-256 and the IV string with MD5 to the sizes AES
/// takes. Decrypt throws on input that is not such a cipher text.
/// </summary>
public class AESEncryption
{
	private byte[] _key;
	private byte[] _iv;

	public AESEncryption(string key, string iv)
	{
		_key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(key));
		_iv = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(iv));
	}

	public string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = _key;
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), _iv));
		}
	}

	public string Decrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = _key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), _iv));
		}
	}
}

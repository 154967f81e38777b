using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// XOR of UTF-8 text with the repeating bytes of a key, carried as Base64. Encryption runs as a
/// coroutine on a persistent object, a slice per frame, and hands the result to the callback when
/// done; decryption is immediate.
/// </summary>
public class XORCoroutine : MonoBehaviour
{
	private const int BYTES_PER_FRAME = 16384;

	private static XORCoroutine _instance;

	public static XORCoroutine Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject host = new GameObject("XORCoroutine");
				DontDestroyOnLoad(host);
				_instance = host.AddComponent<XORCoroutine>();
			}
			return _instance;
		}
	}

	public void encrypt(string text, string key, Action<string> onDone)
	{
		StartCoroutine(Encrypt(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(key), onDone));
	}

	private IEnumerator Encrypt(byte[] data, byte[] key, Action<string> onDone)
	{
		for (int start = 0; start < data.Length; start += BYTES_PER_FRAME)
		{
			Apply(data, key, start, Math.Min(data.Length, start + BYTES_PER_FRAME));
			yield return null;
		}
		onDone(Convert.ToBase64String(data));
	}

	public static string decrypt(string text, string key)
	{
		byte[] data = Convert.FromBase64String(text);
		Apply(data, Encoding.UTF8.GetBytes(key), 0, data.Length);
		return Encoding.UTF8.GetString(data);
	}

	private static void Apply(byte[] data, byte[] key, int start, int end)
	{
		for (int i = start; i < end; i++)
		{
			data[i] ^= key[i % key.Length];
		}
	}
}

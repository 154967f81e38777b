// Part of the engine stand-in: Resources, reading text assets (and blank textures) from the resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string m_Text = "";
		internal byte[] m_Bytes = new byte[0];

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes;
			m_Text = Decode(bytes);
		}

		static string Decode(byte[] bytes)
		{
			string text = new UTF8Encoding(false).GetString(bytes);
			return text.Length > 0 && text[0] == '\uFEFF' ? text.Substring(1) : text;
		}

		public string text { get { return m_Text; } }

		public override string ToString()
		{
			return m_Text;
		}
	}

	public sealed class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>A text, XML or bytes file at the path gives a TextAsset; an image file a blank Texture2D; nothing else is found.</summary>
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Object asset = Find(path);
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		static Object Find(string path)
		{
			Object asset;
			if (loaded.TryGetValue(path, out asset) && asset != null) return asset;
			string basePath = Path.Combine(FrameDriver.ResourcesPath, path.Replace('\\', '/'));
			string assetName = Path.GetFileName(path);
			foreach (string ext in textExtensions)
			{
				if (File.Exists(basePath + ext)) asset = new TextAsset(assetName, File.ReadAllBytes(basePath + ext));
				if (asset != null) break;
			}
			if (asset == null)
			{
				foreach (string ext in imageExtensions)
				{
					if (!File.Exists(basePath + ext)) continue;
					// This is a blank 1 by 1 texture, whereas Unity loads the image's own size and
					// pixels.
					asset = new Texture2D(1, 1);
					asset.name = assetName;
					break;
				}
			}
			if (asset != null) loaded[path] = asset;
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// This is an operation that is already finished and frees nothing, whereas Unity
			// unloads assets that nothing references.
			return new AsyncOperation { done = true };
		}

		internal static void Reset()
		{
			loaded.Clear();
		}
	}
}

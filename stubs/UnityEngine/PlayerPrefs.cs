// Part of the engine stand-in: PlayerPrefs, kept in an XML file so that saved values outlive the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) values = Read();
				return values;
			}
		}

		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> read = new Dictionary<string, object>();
			string path = FrameDriver.PlayerPrefsPath;
			if (!File.Exists(path)) return read;
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(path);
			}
			catch (XmlException e)
			{
				Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
				return read;
			}
			foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				string key = e.GetAttribute("key");
				string value = e.GetAttribute("value");
				if (e.Name == "int") read[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (e.Name == "float") read[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else read[key] = value;
			}
			return read;
		}

		/// <summary>Writes every value to the file.</summary>
		public static void Save()
		{
			if (values == null) return;
			string path = FrameDriver.PlayerPrefsPath;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("PlayerPrefs");
			doc.AppendChild(root);
			foreach (KeyValuePair<string, object> pair in values)
			{
				XmlElement e = doc.CreateElement(pair.Value is int ? "int" : (pair.Value is float ? "float" : "string"));
				e.SetAttribute("key", pair.Key);
				e.SetAttribute("value", Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
				root.AppendChild(e);
			}
			doc.Save(path);
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Every Set writes the whole file at once here, whereas Unity keeps changes in memory
			// until Save is called or the application quits.
			Save();
		}

		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		/// <summary>Forgets the values in memory; the next use reads the file again.</summary>
		internal static void Reset()
		{
			values = null;
		}
	}
}

// Stand-in for the Unity engine: PlayerPrefs, a typed key/value store (int, float, string) kept in
// memory and written on Save to a text file under Application.persistentDataPath. The file is read
// the first time the store is used after that path changed (tests point it at a temporary folder).
// File format: one entry a line, "i|f|s <TAB> key <TAB> value", with backslash, tab, CR and LF
// escaped as \\ \t \r \n.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed partial class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";

		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		/// <summary>Host side: the file that Save writes and the store loads from.</summary>
		public static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static bool HasKey(string key) { Load(); return key != null && values.ContainsKey(key); }

		public static void Save()
		{
			Load();
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in values)
			{
				string type, text;
				if (e.Value is int i) { type = "i"; text = i.ToString(CultureInfo.InvariantCulture); }
				else if (e.Value is float f) { type = "f"; text = f.ToString("R", CultureInfo.InvariantCulture); }
				else { type = "s"; text = (string)e.Value; }
				sb.Append(type).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string temp = path + ".tmp";
			File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
			File.Move(temp, path, true);
		}

		/// <summary>Host call: forgets what is in memory (unsaved changes are lost, as when the app is killed); the next use reads the file again.</summary>
		public static void Reload()
		{
			values.Clear();
			loadedFrom = null;
		}

		static bool Get(string key, out object value)
		{
			Load();
			value = null;
			return key != null && values.TryGetValue(key, out value);
		}

		static void Set(string key, object value)
		{
			if (key == null) throw new ArgumentNullException("key");
			Load();
			values[key] = value;
		}

		static void Load()
		{
			string dir = Application.persistentDataPath;
			if (loadedFrom == dir) return;
			loadedFrom = dir;
			values.Clear();
			string path = FilePath;
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n'))
			{
				if (line.Length == 0) continue;
				string[] parts = line.Split('\t');
				if (parts.Length != 3) throw new InvalidDataException("Malformed line in " + path + ": " + line);
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				switch (parts[0])
				{
					case "i": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
					case "f": values[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
					case "s": values[key] = text; break;
					default: throw new InvalidDataException("Unknown entry type in " + path + ": " + line);
				}
			}
		}

		static string Escape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\t': sb.Append("\\t"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
				char n = s[++i];
				sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
			}
			return sb.ToString();
		}
	}
}

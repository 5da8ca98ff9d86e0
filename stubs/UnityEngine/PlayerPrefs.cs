// Stand-in for the Unity engine: PlayerPrefs, kept in a text file (one "type<TAB>key<TAB>value" line each,
// backslash, tab and newlines escaped) named by Host.Reset; written on Save; the device id lives there too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps preferences in a dictionary typed by the stored value and touches the file only in
	/// Load and Save; unlike Unity, which also writes preferences out when the application quits,
	/// nothing reaches the file here without a call to Save.
	/// </summary>
	public static class PlayerPrefs
	{
		static string file;
		static readonly Dictionary<string, object> data = new Dictionary<string, object>();
		internal static string deviceId;

		internal static void Load(string path)
		{
			file = path;
			data.Clear();
			deviceId = null;
			if (path == null || !File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path))
			{
				var f = line.Split('\t');
				if (f.Length != 3) continue;
				string k = Unescape(f[1]), v = Unescape(f[2]);
				if (f[0] == "id") deviceId = v;
				else if (f[0] == "i") data[k] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (f[0] == "f") data[k] = float.Parse(v, CultureInfo.InvariantCulture);
				else data[k] = v;
			}
		}
		public static void Save()
		{
			if (file == null) return;
			var lines = data.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t" +
				Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).ToList();
			if (deviceId != null) lines.Insert(0, "id\t\t" + deviceId);
			File.WriteAllLines(file, lines);
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		/// <summary>Made once per prefs file (from its path) and kept in it; DeleteAll leaves it.</summary>
		internal static string DeviceId()
		{
			if (deviceId != null) return deviceId;
			uint h = 2166136261;
			foreach (char c in Path.GetFullPath(file ?? "memory")) h = (h ^ c) * 16777619;
			deviceId = new System.Random((int)h).Next().ToString("x8") + h.ToString("x8");
			Save();
			return deviceId;
		}

		public static void SetString(string key, string value) => data[key] = value ?? "";
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => data[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetFloat(string key, float value) => data[key] = value;
		public static float GetFloat(string key, float defaultValue = 0) => data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static bool HasKey(string key) => data.ContainsKey(key);
		public static void DeleteKey(string key) => data.Remove(key);
		public static void DeleteAll() => data.Clear();
	}
}

// Stands in for Xam.Plugins.Settings (namespaces Plugin.Settings and Plugin.Settings.Abstractions):
// the app's settings, kept as a phone keeps them across launches. Each settings file (fileName,
// or "Settings" when none is given) is a JSON object of string values in the folder named by the
// environment variable MIBETEC_DATA_DIR, or else in MibeTec under the user's local app data.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
	public interface ISettings
	{
		/// <summary>
		/// The stored value of key, or defaultValue when none is stored.
		/// </summary>
		string GetValueOrDefault(string key, string defaultValue, string fileName = null);

		/// <summary>
		/// Stores value under key and keeps it in the file; true when the stored value changed.
		/// </summary>
		bool AddOrUpdateValue(string key, string value, string fileName = null);
	}
}

namespace Plugin.Settings
{
	public static class CrossSettings
	{
		static readonly Lazy<ISettings> current = new Lazy<ISettings>(() => new FileSettings());

		public static ISettings Current
		{
			get { return current.Value; }
		}
	}

	/// <summary>
	/// Reads the file on every call and writes it on every change, so the store always matches
	/// what is on disk, also when the data folder changes between calls.
	/// </summary>
	class FileSettings : ISettings
	{
		const string DefaultFileName = "Settings";
		static readonly object sync = new object();

		public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
		{
			lock (sync)
			{
				string value;
				return Read(PathOf(fileName)).TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public bool AddOrUpdateValue(string key, string value, string fileName = null)
		{
			lock (sync)
			{
				var path = PathOf(fileName);
				var values = Read(path);
				string old;
				if (values.TryGetValue(key, out old) && old == value)
					return false;
				values[key] = value;
				Write(path, values);
				return true;
			}
		}

		static string PathOf(string fileName)
		{
			var folder = Environment.GetEnvironmentVariable("MIBETEC_DATA_DIR");
			if (string.IsNullOrEmpty(folder))
				folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MibeTec");
			return Path.Combine(folder, "Settings", (string.IsNullOrEmpty(fileName) ? DefaultFileName : fileName) + ".json");
		}

		static Dictionary<string, string> Read(string path)
		{
			if (!File.Exists(path))
				return new Dictionary<string, string>();
			return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
		}

		static void Write(string path, Dictionary<string, string> values)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			var temp = path + ".tmp";
			File.WriteAllText(temp, JsonConvert.SerializeObject(values, Formatting.Indented));
			if (File.Exists(path))
				File.Replace(temp, path, null);
			else
				File.Move(temp, path);
		}
	}
}

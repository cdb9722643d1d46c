// Stand-in for the Plugin.Settings package (Xam.Plugins.Settings), which NuGet doesn't serve here:
// the app's settings, kept as JSON in settings.json in the phone's storage so they last to the
// next start.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
	public interface ISettings
	{
		T GetValueOrDefault<T>(string key, T defaultValue = default(T));

		bool AddOrUpdateValue<T>(string key, T value);

		void Remove(string key);
	}
}

namespace Plugin.Settings
{
	public static class CrossSettings
	{
		public static ISettings Current { get; } = new FileSettings();
	}

	internal class FileSettings : ISettings
	{
		private static string FilePath => Path.Combine(StubPackages.DeviceStorage.Folder, "settings.json");

		private static Dictionary<string, JValue> Load()
		{
			return File.Exists(FilePath)
				? JsonConvert.DeserializeObject<Dictionary<string, JValue>>(File.ReadAllText(FilePath))
				: new Dictionary<string, JValue>();
		}

		/// <summary>
		/// A value stored as another type than the one asked for throws InvalidCastException.
		/// </summary>
		public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
		{
			lock (this)
			{
				if (!Load().TryGetValue(key, out var value))
					return defaultValue;
				if (value.Type == JTokenType.Null)
					return default(T);
				if (typeof(T) == typeof(string) ? value.Type != JTokenType.String : value.Type == JTokenType.String)
					throw new InvalidCastException($"Setting {key} is a {value.Type}, not a {typeof(T).Name}.");
				return value.ToObject<T>();
			}
		}

		public bool AddOrUpdateValue<T>(string key, T value)
		{
			lock (this)
			{
				var values = Load();
				values[key] = new JValue(value);
				File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
				return true;
			}
		}

		public void Remove(string key)
		{
			lock (this)
			{
				var values = Load();
				if (values.Remove(key))
					File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
			}
		}
	}
}

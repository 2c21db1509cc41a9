// Stand-in for Acr.Settings: ISettings persisted as JSON in the app's data folder, as Android preferences are (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Cirrious.MvvmCross.Plugins.File;

namespace Acr.Settings
{
    public interface ISettings
    {
        T Get<T>(string key, T defaultValue = default(T));
        void Set<T>(string key, T value);
        bool Contains(string key);
        bool Remove(string key);
    }

    public static class Settings
    {
        static readonly Lazy<ISettings> local = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Local
        {
            get { return local.Value; }
        }
    }

    /// <summary>Each change is written through, so a second start sees what the first stored.</summary>
    public class FileSettings : ISettings
    {
        readonly object gate = new object();

        static string FilePath
        {
            get { return Path.Combine(MvxFileStore.DataFolder, "settings.json"); }
        }

        Dictionary<string, JsonElement> Load()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        void Save(Dictionary<string, JsonElement> values)
        {
            Directory.CreateDirectory(MvxFileStore.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public T Get<T>(string key, T defaultValue = default(T))
        {
            lock (gate)
            {
                JsonElement value;
                return Load().TryGetValue(key, out value) ? value.Deserialize<T>() : defaultValue;
            }
        }

        public void Set<T>(string key, T value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = JsonSerializer.SerializeToElement(value);
                Save(values);
            }
        }

        public bool Contains(string key)
        {
            lock (gate)
                return Load().ContainsKey(key);
        }

        public bool Remove(string key)
        {
            lock (gate)
            {
                var values = Load();
                var removed = values.Remove(key);
                Save(values);
                return removed;
            }
        }
    }
}

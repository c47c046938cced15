// Stand-in for the Xam.Plugins.Settings package (not served here): the int and string reads and
// writes the app makes, kept as "key=value" lines in a file that survives a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// The ISettings in this stub declares only int and string overloads. The package's ISettings
    /// also covers other value types and removing keys.
    /// </summary>
    public interface ISettings
    {
        int GetValueOrDefault(string key, int defaultValue);
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> current = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Current => current.Value;
    }

    /// <summary>
    /// The file is $QUARERIA_SETTINGS when set, else settings.txt in the user's application data.
    /// </summary>
    class FileSettings : ISettings
    {
        readonly string path = Environment.GetEnvironmentVariable("QUARERIA_SETTINGS") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuareRia", "settings.txt");

        Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path).Where(l => l.Contains('=')))
                    values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            return values;
        }

        bool Save(string key, string value)
        {
            var values = Load();
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, values.Select(e => e.Key + "=" + e.Value));
            return true;
        }

        public int GetValueOrDefault(string key, int defaultValue) =>
            Load().TryGetValue(key, out var text) && int.TryParse(text, out var value) ? value : defaultValue;

        public string GetValueOrDefault(string key, string defaultValue) =>
            Load().TryGetValue(key, out var text) ? text : defaultValue;

        public bool AddOrUpdateValue(string key, int value) => Save(key, value.ToString());

        public bool AddOrUpdateValue(string key, string value) => Save(key, value);
    }
}

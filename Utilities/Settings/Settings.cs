using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Utilites.Settings
{
    /// <summary>
    /// The user's settings, one "Name=value" line each in a plain file under the application-data
    /// folder, so that they survive a restart.
    /// </summary>
    public static class Settings
    {
        public enum SettingType { ComPort, Baudrate, DtrEnabled, CtrEnabled, AutoScroll, SendViaEnter, LastProjectPath }

        private static readonly object sync = new object();

        internal static string Folder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quasavel"); }
        }

        private static string FilePath
        {
            get { return Path.Combine(Folder, "settings.txt"); }
        }

        public static void SetSetting(SettingType type, string value)
        {
            lock (sync)
            {
                Dictionary<string, string> settings = Load();
                settings[type.ToString()] = value;
                Directory.CreateDirectory(Folder);
                File.WriteAllLines(FilePath, settings.Select(r => r.Key + "=" + r.Value));
            }
        }

        public static string ReadSetting(SettingType type)
        {
            lock (sync)
            {
                string value;
                return Load().TryGetValue(type.ToString(), out value) ? value : string.Empty;
            }
        }

        private static Dictionary<string, string> Load()
        {
            var settings = new Dictionary<string, string>();
            if (!File.Exists(FilePath))
            {
                return settings;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    settings[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
            return settings;
        }
    }
}

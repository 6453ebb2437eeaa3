using System;
using System.IO;
using Utilites.Settings;

namespace Utilities.Diagnostic
{
    /// <summary>
    /// Appends one line per caught exception to a log file beside the settings.
    /// </summary>
    public static class Diag
    {
        private static readonly object sync = new object();

        public static void Message(Exception ex, Type type, string where)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}{4}", DateTime.Now, type.FullName, where, ex.Message, Environment.NewLine);
            lock (sync)
            {
                Directory.CreateDirectory(Settings.Folder);
                File.AppendAllText(Path.Combine(Settings.Folder, "diag.log"), line);
            }
        }
    }
}

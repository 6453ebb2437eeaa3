using System;

namespace Utilities.Assist
{
    public static class Assistants
    {
        /// <summary>
        /// The time of day as text, for status lines.
        /// </summary>
        public static string TimeConvert(DateTime time)
        {
            return time.ToString("HH:mm:ss");
        }
    }
}

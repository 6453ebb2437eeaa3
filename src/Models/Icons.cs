/*
 * Builds, once per application domain, a fixed catalogue of named image resources that other code
 * can pick from. IconModel is the record type. The static constructor of Icons fills the shared
 * list with one entry per image, pairing a display name and a hand-set Index with a pack URI made
 * by appending a file name to BasePath. It then replaces the list with a copy sorted by Name.
 * Because the property has a public setter, any caller can replace the catalogue afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvorio.Models
{
    /// <summary>
    /// One catalogue entry: Name is the text shown for it, Path is the resource URI of its image,
    /// and Index is a number assigned by hand that is neither unique nor the entry's position in
    /// the list.
    /// </summary>
    public class IconModel
    {
        public string Name { get; set; }
        public Uri Path { get; set; }
        public int Index { get; set; }
    }

    public static class Icons
    {
        /// <summary>
        /// Filled by the static constructor before any member of Icons is first used. From then on
        /// it holds the Name-sorted copy, so its first element is Add rather than Command, which
        /// was added first.
        /// </summary>
        public static List<IconModel> icons { get; set; }
        /// <summary>
        /// Prefix in WPF pack URI form pointing at an Assets/Icons resource folder; each entry
        /// appends a file name to it, so Search becomes this prefix followed by search.png.
        /// </summary>
        static string BasePath = "pack://application:,,,/Quasavel;component/Assets/Icons/";


       
        static Icons()
        {
            // Entries are added in Index order, but each file name is chosen per entry and need
            // not match Name. Sun uses radiation.png, Reboot uses restart.png and Meter uses
            // sensor.png, and letter case varies, as in TOOLS.png and RUN.png.
            icons = new List<IconModel>();
            icons.Add(new IconModel() { Name = "Command", Index = 0, Path = new Uri(BasePath + "command.png") });
            // Clear carries Index 0, the same as Command, so Index cannot single out one entry.
            // From Down on, each Index is one more than the previous one, ending at 42 for
            // Backward.
            icons.Add(new IconModel() { Name = "Clear", Index = 0, Path = new Uri(BasePath + "clear.png") });
            icons.Add(new IconModel() { Name = "Down", Index = 1, Path = new Uri(BasePath + "down.png") });
            icons.Add(new IconModel() { Name = "Up", Index = 2, Path = new Uri(BasePath + "up.png") });
            icons.Add(new IconModel() { Name = "Ok", Index = 3, Path = new Uri(BasePath + "ok.png") });
            icons.Add(new IconModel() { Name = "Nok", Index = 4, Path = new Uri(BasePath + "nok.png") });
            icons.Add(new IconModel() { Name = "Key", Index = 5, Path = new Uri(BasePath + "key.png") });
            icons.Add(new IconModel() { Name = "Temperature", Index = 6, Path = new Uri(BasePath + "temperature.png") });
            icons.Add(new IconModel() { Name = "Tools", Index = 7, Path = new Uri(BasePath + "TOOLS.png") });
            icons.Add(new IconModel() { Name = "Search", Index = 8, Path = new Uri(BasePath + "search.png") });
            icons.Add(new IconModel() { Name = "Add", Index = 9, Path = new Uri(BasePath + "add.png") });
            icons.Add(new IconModel() { Name = "Back", Index = 10, Path = new Uri(BasePath + "back.png") });
            icons.Add(new IconModel() { Name = "Barometer", Index = 11, Path = new Uri(BasePath + "barometer.png") });
            icons.Add(new IconModel() { Name = "Battery", Index = 12, Path = new Uri(BasePath + "battery.png") });
            icons.Add(new IconModel() { Name = "CPU", Index = 13, Path = new Uri(BasePath + "cpu.png") });
            icons.Add(new IconModel() { Name = "Erase", Index = 14, Path = new Uri(BasePath + "erase.png") });
            icons.Add(new IconModel() { Name = "GSM", Index = 15, Path = new Uri(BasePath + "gsm.png") });
            icons.Add(new IconModel() { Name = "Humidity", Index = 16, Path = new Uri(BasePath + "humidity.png") });
            icons.Add(new IconModel() { Name = "Node", Index = 17, Path = new Uri(BasePath + "node.png") });
            icons.Add(new IconModel() { Name = "Rain", Index = 18, Path = new Uri(BasePath + "rain.png") });
            icons.Add(new IconModel() { Name = "Refresh", Index = 19, Path = new Uri(BasePath + "refresh.png") });
            icons.Add(new IconModel() { Name = "Remove", Index = 20, Path = new Uri(BasePath + "remove.png") });
            icons.Add(new IconModel() { Name = "Sun", Index = 21, Path = new Uri(BasePath + "radiation.png") });
            icons.Add(new IconModel() { Name = "Reboot", Index = 22, Path = new Uri(BasePath + "restart.png") });
            icons.Add(new IconModel() { Name = "Parametered", Index = 23, Path = new Uri(BasePath + "RUN.png") });
            icons.Add(new IconModel() { Name = "Meter", Index = 24, Path = new Uri(BasePath + "sensor.png") });
            icons.Add(new IconModel() { Name = "Question", Index = 25, Path = new Uri(BasePath + "unknown.png") });
            icons.Add(new IconModel() { Name = "USB", Index = 26, Path = new Uri(BasePath + "usb-icon.png") });
            icons.Add(new IconModel() { Name = "User", Index = 27, Path = new Uri(BasePath + "user.png") });
            icons.Add(new IconModel() { Name = "UV", Index = 28, Path = new Uri(BasePath + "uv.png") });
            icons.Add(new IconModel() { Name = "Warning", Index = 29, Path = new Uri(BasePath + "warning.png") });
            icons.Add(new IconModel() { Name = "WiFi", Index = 30, Path = new Uri(BasePath + "wifi.png") });
            icons.Add(new IconModel() { Name = "Wind Dir.", Index = 31, Path = new Uri(BasePath + "winddir.png") });
            icons.Add(new IconModel() { Name = "Wind Speed", Index = 32, Path = new Uri(BasePath + "windspeed.png") });
            icons.Add(new IconModel() { Name = "Save", Index = 33, Path = new Uri(BasePath + "save.png") });
            icons.Add(new IconModel() { Name = "SD Card", Index = 34, Path = new Uri(BasePath + "sdcard.png") });
            icons.Add(new IconModel() { Name = "Stop", Index = 35, Path = new Uri(BasePath + "stop.png") });
            icons.Add(new IconModel() { Name = "Clock", Index = 36, Path = new Uri(BasePath + "clock.png") });
            icons.Add(new IconModel() { Name = "Power", Index = 37, Path = new Uri(BasePath + "power.png") });
            icons.Add(new IconModel() { Name = "On", Index = 38, Path = new Uri(BasePath + "on.png") });
            icons.Add(new IconModel() { Name = "Bulb", Index = 39, Path = new Uri(BasePath + "bulb.png") });
            icons.Add(new IconModel() { Name = "Sound", Index = 40, Path = new Uri(BasePath + "sound.png") });
            icons.Add(new IconModel() { Name = "Forward", Index = 41, Path = new Uri(BasePath + "forward.png") });
            icons.Add(new IconModel() { Name = "Backward", Index = 42, Path = new Uri(BasePath + "backward.png") });
        
            // OrderBy is a stable sort using the default culture-sensitive string comparison, and
            // ToList makes a new list. The unsorted list is discarded, and entries with equal
            // Names would keep their insertion order.
            icons = icons.OrderBy(r=>r.Name).ToList();

    }
    }
}

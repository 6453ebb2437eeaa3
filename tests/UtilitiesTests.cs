using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading.Tasks;
using Utilites.Settings;
using Utilities.Uart;
using Xunit;

namespace Quasavel.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public async Task Serial_sends_and_receives_through_a_pseudo_terminal_board()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string near = Path.Combine(dir, "near"), far = Path.Combine(dir, "far");
            using Process socat = Process.Start("socat", $"pty,raw,echo=0,link={near} pty,raw,echo=0,link={far}");
            try
            {
                for (int i = 0; i < 50 && !(File.Exists(near) && File.Exists(far)); i++) await Task.Delay(100);
                var serial = new Serial();
                var received = new TaskCompletionSource<bool>();
                serial.com.DataReceived += (s, e) => received.TrySetResult(true);

                Assert.True(await serial.begin(9600, near, false));
                using var board = new SerialPort(far, 9600) { ReadTimeout = 5000, NewLine = "\n" };
                board.Open();

                await serial.println("led on");
                Assert.Equal("led on", board.ReadLine());

                board.Write("ok 42");
                Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(5000)));
                string got = "";
                for (int i = 0; i < 50 && got.Length < 5; i++)
                {
                    if (serial.availabe() > 0) got += serial.read();
                    else await Task.Delay(100);
                }
                Assert.Equal("ok 42", got);

                serial.end();
                Assert.False(serial.com.IsOpen);
                Assert.Equal(0, serial.availabe());
            }
            finally
            {
                socat.Kill();
            }
        }

        [Fact]
        public async Task Serial_begin_on_a_missing_port_returns_false()
        {
            Assert.False(await new Serial().begin(9600, "/dev/no-such-board", false));
        }

        [Fact]
        public void Settings_keep_what_was_set_in_their_file()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);

            Settings.SetSetting(Settings.SettingType.ComPort, "/dev/ttyACM0");
            Settings.SetSetting(Settings.SettingType.LastProjectPath, "C:\\work\\a=b.srd");

            Assert.Equal("/dev/ttyACM0", Settings.ReadSetting(Settings.SettingType.ComPort));
            Assert.Equal("C:\\work\\a=b.srd", Settings.ReadSetting(Settings.SettingType.LastProjectPath));
            Assert.Equal(string.Empty, Settings.ReadSetting(Settings.SettingType.Baudrate));
        }
    }
}

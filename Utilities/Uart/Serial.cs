using System;
using System.IO.Ports;
using System.Threading.Tasks;
using Utilities.Diagnostic;

namespace Utilities.Uart
{
    /// <summary>
    /// One serial port for the whole life of the program: callers hook com's events once, and
    /// begin and end open and close this same instance.
    /// </summary>
    public class Serial
    {
        public SerialPort com;

        public Serial()
        {
            com = new SerialPort();
        }

        public Task<bool> begin(int baudrate, string port, bool dtr)
        {
            return Task.Run(() =>
            {
                try
                {
                    end();
                    com.PortName = port;
                    com.BaudRate = baudrate;
                    com.DtrEnable = dtr;
                    com.Open();
                    return true;
                }
                catch (Exception ex)
                {
                    Diag.Message(ex, GetType(), "begin();");
                    return false;
                }
            });
        }

        public void end()
        {
            if (com.IsOpen)
            {
                com.Close();
            }
        }

        public Task println(string msg)
        {
            return Task.Run(() =>
            {
                try
                {
                    com.WriteLine(msg);
                }
                catch (Exception ex)
                {
                    Diag.Message(ex, GetType(), "println();");
                }
            });
        }

        public int availabe()
        {
            return com.IsOpen ? com.BytesToRead : 0;
        }

        public string read()
        {
            return com.ReadExisting();
        }

        public Task<string[]> getPorts()
        {
            return Task.Run(() => SerialPort.GetPortNames());
        }
    }
}

using System;
using System.Configuration;
using System.IO;
using System.IO.Ports;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// The reference laser rangefinder of the SF_V2 fitting bench, on a serial port. It is read
    /// as a Modbus RTU slave (function 3, 8N1): the registers M01RegisterCount from
    /// M01DistanceRegister, high register first, give the distance in mm. Address, registers and
    /// baud rate are the appSettings M01SlaveAddress, M01DistanceRegister, M01RegisterCount and
    /// M01BaudRate.
    /// </summary>
    public class M01Communication
    {
        public static M01Communication Instance { get; } = new M01Communication();

        /// <summary>
        /// Milliseconds the rangefinder has to answer.
        /// </summary>
        private const int Timeout = 1000;

        private readonly object sync = new object();
        private SerialPort port;

        public string PortName { get; set; }

        private M01Communication()
        {
        }

        /// <summary>
        /// Opens PortName; throws when the port cannot be opened.
        /// </summary>
        public void Open()
        {
            lock (sync)
            {
                Close();
                SerialPort opened = new SerialPort(PortName, Setting("M01BaudRate"), Parity.None, 8, StopBits.One)
                {
                    ReadTimeout = Timeout,
                    WriteTimeout = Timeout
                };
                opened.Open();
                port = opened;
            }
        }

        public void Close()
        {
            lock (sync)
            {
                port?.Close();
                port = null;
            }
        }

        /// <summary>
        /// One distance reading in mm; throws when the port is not open or the rangefinder gives
        /// no valid answer, so that no false distance enters a fit.
        /// </summary>
        public int Read()
        {
            lock (sync)
            {
                if (port == null || !port.IsOpen)
                {
                    throw new InvalidOperationException();
                }
                byte address = (byte)Setting("M01SlaveAddress");
                ushort count = (ushort)Setting("M01RegisterCount");
                byte[] request = Modbus.ReadFrame(address, 3, (ushort)Setting("M01DistanceRegister"), count);
                port.DiscardInBuffer();
                byte[] data = Modbus.ReadReplyData(Modbus.Exchange(port.BaseStream, request, 5 + count * 2), address, 3, count);
                if (data == null)
                {
                    throw new IOException();
                }
                int distance = 0;
                foreach (byte b in data)
                {
                    distance = distance << 8 | b;
                }
                return distance;
            }
        }

        private static int Setting(string key)
        {
            return int.Parse(ConfigurationManager.AppSettings[key]);
        }
    }
}

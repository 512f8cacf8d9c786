using System;
using System.Configuration;
using System.IO;
using System.IO.Ports;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// RS-485 channel to the scanner: Modbus RTU over a serial port, 8 data bits, 1 stop bit.
    /// Requests are &lt;address&gt; &lt;fc&gt; &lt;start:2&gt; &lt;count:2&gt; [&lt;byte count:1&gt; &lt;data&gt;] &lt;CRC:2&gt;.
    /// The slave address is the appSetting ModbusSlaveAddress (1 when absent).
    /// </summary>
    public class Modbus : ICommunication
    {
        public static Modbus Instance { get; } = new Modbus();

        /// <summary>
        /// Milliseconds the device has to answer.
        /// </summary>
        private const int Timeout = 500;

        private readonly object sync = new object();
        private readonly byte slaveAddress = byte.TryParse(ConfigurationManager.AppSettings["ModbusSlaveAddress"], out byte address) ? address : (byte)1;
        private SerialPort port;

        public string PortName { get; set; }

        private int baudRate = 9600;
        /// <summary>
        /// Takes effect at once on an open port, so traffic follows a baud rate just written to the
        /// device.
        /// </summary>
        public int BaudRate
        {
            get { return baudRate; }
            set
            {
                baudRate = value;
                if (port != null && port.IsOpen)
                {
                    port.BaudRate = value;
                }
            }
        }

        public Parity Parity { get; set; } = Parity.None;

        private Modbus()
        {
        }

        /// <summary>
        /// Opens PortName at BaudRate and Parity; throws when the port cannot be opened.
        /// </summary>
        public void Open()
        {
            lock (sync)
            {
                Close();
                SerialPort opened = new SerialPort(PortName, BaudRate, Parity, 8, StopBits.One)
                {
                    ReadTimeout = Timeout,
                    WriteTimeout = Timeout
                };
                opened.Open();
                port = opened;
            }
        }

        public bool IsOpen()
        {
            return port != null && port.IsOpen;
        }

        public void Close()
        {
            lock (sync)
            {
                port?.Close();
                port = null;
            }
        }

        public byte[] Read(byte functionCode, ushort startRegister, ushort count)
        {
            byte[] request = ReadFrame(slaveAddress, functionCode, startRegister, count);
            return ReadReplyData(Exchange(request, 5 + count * 2), slaveAddress, functionCode, count);
        }

        public bool Write(ushort startRegister, uint count, byte[] data)
        {
            byte[] request = WriteFrame(slaveAddress, startRegister, count, data);
            return request != null && IsWriteReply(Exchange(request, 8), slaveAddress, startRegister, count);
        }

        /// <summary>
        /// The USB-format frame is carried as the matching RTU request, and the answer is given back
        /// in USB format (see HID.WriteTestOver).
        /// </summary>
        public byte[] WriteTest(byte[] frame)
        {
            return HID.WriteTestOver(this, frame);
        }

        private byte[] Exchange(byte[] request, int replyLength)
        {
            lock (sync)
            {
                if (port == null || !port.IsOpen)
                {
                    return null;
                }
                try
                {
                    port.DiscardInBuffer();
                    return Exchange(port.BaseStream, request, replyLength);
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes the request and reads replyLength bytes back, or the 5 bytes of an exception reply
        /// (function | 0x80). Null when the device does not answer in time.
        /// </summary>
        internal static byte[] Exchange(Stream stream, byte[] request, int replyLength)
        {
            try
            {
                stream.Write(request, 0, request.Length);
                byte[] reply = new byte[replyLength];
                int received = 0;
                while (received < replyLength)
                {
                    int n = stream.Read(reply, received, replyLength - received);
                    if (n <= 0)
                    {
                        return null;
                    }
                    received += n;
                    if (received >= 2 && request[1] < 0x80 && reply[1] == (request[1] | 0x80))
                    {
                        replyLength = Math.Min(replyLength, 5);
                    }
                }
                byte[] result = new byte[replyLength];
                Array.Copy(reply, result, replyLength);
                return result;
            }
            catch (Exception e) when (e is TimeoutException || e is IOException)
            {
                return null;
            }
        }

        internal static byte[] ReadFrame(byte address, byte functionCode, ushort startRegister, ushort count)
        {
            byte[] frame = new byte[] { address, functionCode, (byte)(startRegister >> 8), (byte)startRegister, (byte)(count >> 8), (byte)count, 0, 0 };
            CRC.CRC16(ref frame);
            return frame;
        }

        /// <summary>
        /// The data bytes of a read reply &lt;address&gt; &lt;fc&gt; &lt;byte count&gt; &lt;data&gt; &lt;CRC&gt;, or null when it
        /// is missing, has a bad CRC, is an exception or does not carry 2·count bytes. The byte
        /// count field holds the low byte of 2·count for reads past 127 registers.
        /// </summary>
        internal static byte[] ReadReplyData(byte[] reply, byte address, byte functionCode, ushort count)
        {
            if (reply == null || reply.Length != 5 + count * 2 || !CRC.IsCRC16(reply)
                || reply[0] != address || reply[1] != functionCode || reply[2] != (byte)(count * 2))
            {
                return null;
            }
            byte[] data = new byte[count * 2];
            Array.Copy(reply, 3, data, 0, data.Length);
            return data;
        }

        /// <summary>
        /// Function 16 request, or null when data holds fewer than 2·count bytes or 2·count does not
        /// fit the one-byte byte count.
        /// </summary>
        internal static byte[] WriteFrame(byte address, ushort startRegister, uint count, byte[] data)
        {
            if (data == null || count > 0x7F || data.Length < count * 2)
            {
                return null;
            }
            int byteCount = (int)count * 2;
            byte[] frame = new byte[9 + byteCount];
            frame[0] = address;
            frame[1] = 0x10;
            frame[2] = (byte)(startRegister >> 8);
            frame[3] = (byte)startRegister;
            frame[4] = (byte)(count >> 8);
            frame[5] = (byte)count;
            frame[6] = (byte)byteCount;
            Array.Copy(data, 0, frame, 7, byteCount);
            CRC.CRC16(ref frame);
            return frame;
        }

        /// <summary>
        /// True for the 8-byte acknowledgement that echoes address, function 16, start and count.
        /// </summary>
        internal static bool IsWriteReply(byte[] reply, byte address, ushort startRegister, uint count)
        {
            return reply != null && reply.Length == 8 && CRC.IsCRC16(reply)
                && reply[0] == address && reply[1] == 0x10
                && (reply[2] << 8 | reply[3]) == startRegister && (reply[4] << 8 | reply[5]) == count;
        }
    }
}

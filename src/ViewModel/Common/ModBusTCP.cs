using System;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// TCP client to IpAddress:Port. As an ICommunication it speaks Modbus TCP to the scanner:
    /// MBAP header &lt;transaction:2&gt; &lt;protocol 0:2&gt; &lt;length:2&gt; &lt;unit&gt;, then the PDU &lt;fc&gt; …, no CRC;
    /// the unit id is the appSetting ModbusSlaveAddress (1 when absent). Send and ReceiveData carry
    /// raw bytes and text, as the SF_V2 motion stage uses them.
    /// </summary>
    public class ModBusTCP : ICommunication
    {
        public static ModBusTCP Instance { get; } = new ModBusTCP();

        /// <summary>
        /// Milliseconds the scanner has to answer a Modbus request.
        /// </summary>
        private const int Timeout = 1000;

        /// <summary>
        /// Milliseconds Open waits for the connection.
        /// </summary>
        private const int ConnectTimeout = 3000;

        private readonly object sync = new object();
        private readonly byte unitId = byte.TryParse(ConfigurationManager.AppSettings["ModbusSlaveAddress"], out byte address) ? address : (byte)1;
        private TcpClient client;
        private NetworkStream stream;
        private ushort transaction;

        public string IpAddress { get; set; }

        public int Port { get; set; }

        private ModBusTCP()
        {
        }

        /// <summary>
        /// Connects to IpAddress:Port, dropping any earlier connection; throws when no connection is
        /// made within ConnectTimeout.
        /// </summary>
        public void Open()
        {
            lock (sync)
            {
                Close();
                TcpClient opened = new TcpClient { NoDelay = true };
                try
                {
                    if (!opened.ConnectAsync(IpAddress, Port).Wait(ConnectTimeout))
                    {
                        throw new TimeoutException();
                    }
                }
                catch (Exception e)
                {
                    opened.Dispose();
                    if (e is AggregateException a && a.InnerException != null)
                    {
                        throw a.InnerException;
                    }
                    throw;
                }
                client = opened;
                stream = opened.GetStream();
            }
        }

        public bool IsOpen()
        {
            return client != null && client.Connected;
        }

        public void Close()
        {
            lock (sync)
            {
                stream?.Dispose();
                client?.Dispose();
                stream = null;
                client = null;
            }
        }

        /// <summary>
        /// Writes the bytes as they are; throws when the connection is not open or is lost.
        /// </summary>
        public void Send(byte[] bytes)
        {
            NetworkStream s = stream ?? throw new InvalidOperationException();
            s.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Waits, without a time limit, for the peer to send something and returns what has arrived
        /// as UTF-8 text; throws when the peer closes the connection.
        /// </summary>
        public string ReceiveData()
        {
            NetworkStream s = stream ?? throw new InvalidOperationException();
            s.ReadTimeout = System.Threading.Timeout.Infinite;
            byte[] buffer = new byte[4096];
            StringBuilder text = new StringBuilder();
            do
            {
                int n = s.Read(buffer, 0, buffer.Length);
                if (n == 0)
                {
                    throw new IOException();
                }
                text.Append(Encoding.UTF8.GetString(buffer, 0, n));
            }
            while (s.DataAvailable);
            return text.ToString();
        }

        /// <summary>
        /// True for dotted IPv4 text: four numbers 0–255 (addresses, gateways and masks).
        /// </summary>
        public bool IsValidIP(string ip)
        {
            if (string.IsNullOrWhiteSpace(ip))
            {
                return false;
            }
            string[] parts = ip.Trim().Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            foreach (string part in parts)
            {
                if (part.Length == 0 || part.Length > 3)
                {
                    return false;
                }
                foreach (char c in part)
                {
                    if (c < '0' || c > '9')
                    {
                        return false;
                    }
                }
                if (int.Parse(part) > 255)
                {
                    return false;
                }
            }
            return true;
        }

        public byte[] Read(byte functionCode, ushort startRegister, ushort count)
        {
            lock (sync)
            {
                ushort id = ++transaction;
                return ReadReplyData(Exchange(ReadRequest(id, unitId, functionCode, startRegister, count)), id, unitId, functionCode, count);
            }
        }

        public bool Write(ushort startRegister, uint count, byte[] data)
        {
            lock (sync)
            {
                ushort id = ++transaction;
                byte[] request = WriteRequest(id, unitId, startRegister, count, data);
                return request != null && IsWriteReply(Exchange(request), id, unitId, startRegister, count);
            }
        }

        /// <summary>
        /// The USB-format frame is carried as the matching Modbus TCP request, and the answer is
        /// given back in USB format (see HID.WriteTestOver).
        /// </summary>
        public byte[] WriteTest(byte[] frame)
        {
            return HID.WriteTestOver(this, frame);
        }

        /// <summary>
        /// Sends a request and reads one reply: the 7-byte MBAP header, then as many bytes as its
        /// length field says. Null when nothing or no well-formed header arrives in time.
        /// </summary>
        private byte[] Exchange(byte[] request)
        {
            if (stream == null)
            {
                return null;
            }
            try
            {
                stream.ReadTimeout = Timeout;
                // A reply that came after its request timed out would be taken for the next one.
                byte[] stale = new byte[256];
                while (stream.DataAvailable && stream.Read(stale, 0, stale.Length) > 0)
                {
                }
                stream.Write(request, 0, request.Length);
                byte[] header = ReadExactly(stream, 7);
                int length = header[4] << 8 | header[5];
                if (length < 2)
                {
                    return null;
                }
                byte[] reply = new byte[6 + length];
                Array.Copy(header, reply, 7);
                Array.Copy(ReadExactly(stream, length - 1), 0, reply, 7, length - 1);
                return reply;
            }
            catch (IOException)
            {
                return null;
            }
        }

        private static byte[] ReadExactly(Stream s, int count)
        {
            byte[] buffer = new byte[count];
            int received = 0;
            while (received < count)
            {
                int n = s.Read(buffer, received, count - received);
                if (n == 0)
                {
                    throw new IOException();
                }
                received += n;
            }
            return buffer;
        }

        internal static byte[] ReadRequest(ushort transactionId, byte unit, byte functionCode, ushort startRegister, ushort count)
        {
            return new byte[] { (byte)(transactionId >> 8), (byte)transactionId, 0, 0, 0, 6, unit, functionCode, (byte)(startRegister >> 8), (byte)startRegister, (byte)(count >> 8), (byte)count };
        }

        /// <summary>
        /// The data bytes of a read reply (MBAP, fc, byte count, data), or null when it is missing,
        /// answers another transaction or unit, is an exception or does not carry 2·count bytes.
        /// </summary>
        internal static byte[] ReadReplyData(byte[] reply, ushort transactionId, byte unit, byte functionCode, ushort count)
        {
            if (reply == null || reply.Length != 9 + count * 2 || !IsHeader(reply, transactionId, unit)
                || reply[7] != functionCode || reply[8] != (byte)(count * 2))
            {
                return null;
            }
            byte[] data = new byte[count * 2];
            Array.Copy(reply, 9, data, 0, data.Length);
            return data;
        }

        /// <summary>
        /// Function 16 request, or null when data holds fewer than 2·count bytes or 2·count does not
        /// fit the one-byte byte count.
        /// </summary>
        internal static byte[] WriteRequest(ushort transactionId, byte unit, ushort startRegister, uint count, byte[] data)
        {
            int byteCount = (int)Math.Min(count, 0x100) * 2;
            if (data == null || data.Length < byteCount || byteCount > 0xFF)
            {
                return null;
            }
            byte[] request = new byte[13 + byteCount];
            request[0] = (byte)(transactionId >> 8);
            request[1] = (byte)transactionId;
            request[4] = (byte)((7 + byteCount) >> 8);
            request[5] = (byte)(7 + byteCount);
            request[6] = unit;
            request[7] = 0x10;
            request[8] = (byte)(startRegister >> 8);
            request[9] = (byte)startRegister;
            request[10] = (byte)(count >> 8);
            request[11] = (byte)count;
            request[12] = (byte)byteCount;
            Array.Copy(data, 0, request, 13, byteCount);
            return request;
        }

        /// <summary>
        /// True for the 12-byte acknowledgement that echoes function 16, start and count.
        /// </summary>
        internal static bool IsWriteReply(byte[] reply, ushort transactionId, byte unit, ushort startRegister, uint count)
        {
            return reply != null && reply.Length == 12 && IsHeader(reply, transactionId, unit) && reply[7] == 0x10
                && (reply[8] << 8 | reply[9]) == startRegister && (reply[10] << 8 | reply[11]) == count;
        }

        private static bool IsHeader(byte[] reply, ushort transactionId, byte unit)
        {
            return (reply[0] << 8 | reply[1]) == transactionId && reply[2] == 0 && reply[3] == 0
                && (reply[4] << 8 | reply[5]) == reply.Length - 6 && reply[6] == unit;
        }
    }
}

using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// TCP client to IpAddress:Port. As an ICommunication it speaks Modbus TCP to the scanner: the
    /// Modbus RTU frame (see Modbus) with the MBAP header &lt;transaction:2&gt; &lt;protocol 0:2&gt;
    /// &lt;length:2&gt; in front and no CRC; the unit id is the appSetting ModbusSlaveAddress (1 when
    /// absent). Send and ReceiveData carry raw bytes and text, as the SF_V2 motion stage uses them.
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

        public ModBusTCP()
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
                catch
                {
                    opened.Dispose();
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
        /// Drops what has arrived and not been read (a reply left unread), then writes the bytes as
        /// they are, so the next ReceiveData reads the answer to these; throws when the connection
        /// is not open or is lost.
        /// </summary>
        public void Send(byte[] bytes)
        {
            NetworkStream s = stream ?? throw new InvalidOperationException();
            DropUnread(s);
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
            string[] parts = (ip ?? "").Trim().Split('.');
            return parts.Length == 4 && parts.All(p => p.Length <= 3 && byte.TryParse(p, NumberStyles.None, CultureInfo.InvariantCulture, out _));
        }

        public byte[] Read(byte functionCode, ushort startRegister, ushort count)
        {
            return Modbus.ReadReplyData(Exchange(Modbus.ReadFrame(unitId, functionCode, startRegister, count)), unitId, functionCode, count);
        }

        public bool Write(ushort startRegister, uint count, byte[] data)
        {
            byte[] request = Modbus.WriteFrame(unitId, startRegister, count, data);
            return request != null && Modbus.IsWriteReply(Exchange(request), unitId, startRegister, count);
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
        /// Sends an RTU frame with the MBAP header in place of its CRC and reads one reply: the
        /// 6-byte header, then as many bytes as its length field says. The reply is given back as
        /// an RTU frame, CRC added. Null when nothing or a reply to another transaction arrives in
        /// time.
        /// </summary>
        private byte[] Exchange(byte[] frame)
        {
            lock (sync)
            {
                if (stream == null)
                {
                    return null;
                }
                try
                {
                    ushort id = ++transaction;
                    int length = frame.Length - 2;
                    byte[] request = new byte[6 + length];
                    request[0] = (byte)(id >> 8);
                    request[1] = (byte)id;
                    request[4] = (byte)(length >> 8);
                    request[5] = (byte)length;
                    Array.Copy(frame, 0, request, 6, length);
                    stream.ReadTimeout = Timeout;
                    // A reply that came after its request timed out would be taken for the next one.
                    DropUnread(stream);
                    stream.Write(request, 0, request.Length);
                    byte[] header = ReadExactly(stream, 6);
                    if ((header[0] << 8 | header[1]) != id)
                    {
                        return null;
                    }
                    length = header[4] << 8 | header[5];
                    byte[] reply = new byte[length + 2];
                    Array.Copy(ReadExactly(stream, length), reply, length);
                    CRC.CRC16(ref reply);
                    return reply;
                }
                catch (IOException)
                {
                    return null;
                }
            }
        }

        private static void DropUnread(NetworkStream s)
        {
            byte[] stale = new byte[256];
            while (s.DataAvailable && s.Read(stale, 0, stale.Length) > 0)
            {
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
    }
}

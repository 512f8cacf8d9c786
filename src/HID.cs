using HidSharp;
using IXRALIN.ViewModel.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace IXRALIN
{
    /// <summary>
    /// USB channel to the scanner over HID (HidSharp). Frames are
    /// F4 01 &lt;MCU id&gt; &lt;fc&gt; &lt;start:2&gt; &lt;count:2&gt; [&lt;byte count:2&gt; &lt;data&gt;] &lt;CRC:2&gt;;
    /// replies are F4 01 &lt;MCU id&gt; &lt;fc&gt; &lt;byte count:2&gt; &lt;data&gt; &lt;CRC:2&gt; for reads and the
    /// 10-byte echo F4 01 id 10 &lt;start:2&gt; &lt;count:2&gt; &lt;CRC:2&gt; for writes.
    /// A frame longer than one report goes out in several reports, and a reply is put back together
    /// from as many reports as its header asks for. The vendor and product id are the appSettings
    /// HidVendorId and HidProductId (hex).
    /// </summary>
    public class HID : ICommunication
    {
        public static HID Instance { get; } = new HID();

        /// <summary>
        /// Milliseconds a report write or read may take before the exchange counts as unanswered.
        /// </summary>
        private const int Timeout = 1000;

        private readonly object sync = new object();
        private HidStream stream;

        /// <summary>
        /// The MCU that answered the type probe; ICommunication reads and writes go to it.
        /// </summary>
        public byte CommunicationMCUID { get; set; }

        /// <summary>
        /// The other MCU, the one that ranges.
        /// </summary>
        public byte RangingMCUID { get; set; }

        private HID()
        {
        }

        /// <summary>
        /// Opens the scanner. 0 = opened (or already open), -1 = not found or no id configured,
        /// -2 = found but could not be opened.
        /// </summary>
        public int OpenDevice()
        {
            lock (sync)
            {
                if (stream != null)
                {
                    return 0;
                }
                HidDevice device = FindDevice();
                if (device == null)
                {
                    return -1;
                }
                // A device without input and output reports is not the scanner's interface.
                if (device.GetMaxInputReportLength() < 2 || device.GetMaxOutputReportLength() < 2 || !device.TryOpen(out HidStream opened))
                {
                    return -2;
                }
                opened.ReadTimeout = Timeout;
                opened.WriteTimeout = Timeout;
                stream = opened;
                return 0;
            }
        }

        public void CloseDevice()
        {
            lock (sync)
            {
                stream?.Dispose();
                stream = null;
            }
        }

        /// <summary>
        /// Sends a frame whose CRC the caller has filled in and returns the whole reply, or null when
        /// the device is absent, does not answer in time, or answers with a bad CRC or an exception
        /// (function | 0x80). A closed device is opened again first.
        /// </summary>
        public byte[] Send(byte[] frame)
        {
            lock (sync)
            {
                if (frame == null || OpenDevice() != 0)
                {
                    return null;
                }
                try
                {
                    foreach (byte[] report in SplitReports(frame, stream.Device.GetMaxOutputReportLength()))
                    {
                        stream.Write(report);
                    }
                    byte[] reply = Reassemble(stream.Read);
                    if (reply == null)
                    {
                        // Reports of a garbled reply may still be queued: start afresh next time.
                        CloseDevice();
                    }
                    // An exception reply (function | 0x80) carries no data: the callers take it as
                    // no reply.
                    return reply != null && reply[3] == frame[3] ? reply : null;
                }
                catch (Exception)
                {
                    // A time-out or a lost device leaves unread reports or a dead handle behind:
                    // the handle is dropped and the next Send opens the device again.
                    CloseDevice();
                    return null;
                }
            }
        }

        public byte[] Read(byte functionCode, ushort startRegister, ushort count)
        {
            byte[] frame = new byte[] { 0xF4, 0x01, CommunicationMCUID, functionCode, (byte)(startRegister >> 8), (byte)startRegister, (byte)(count >> 8), (byte)count, 0x00, 0x00 };
            CRC.CRC16(ref frame);
            return ReplyData(Send(frame), count);
        }

        public bool Write(ushort startRegister, uint count, byte[] data)
        {
            byte[] frame = WriteFrame(CommunicationMCUID, startRegister, count, data);
            // Send gives back only a reply to the frame's own function, here the write echo.
            return frame != null && Send(frame) != null;
        }

        public bool IsOpen()
        {
            return stream != null;
        }

        public void Close()
        {
            CloseDevice();
        }

        public byte[] WriteTest(byte[] frame)
        {
            return Send(frame);
        }

        /// <summary>
        /// The scanner's HID interface, by the configured vendor and product id, or null.
        /// </summary>
        internal static HidDevice FindDevice()
        {
            string vendor = ConfigurationManager.AppSettings["HidVendorId"];
            string product = ConfigurationManager.AppSettings["HidProductId"];
            if (string.IsNullOrWhiteSpace(vendor) || string.IsNullOrWhiteSpace(product))
            {
                return null;
            }
            try
            {
                return DeviceList.Local.GetHidDevices(Convert.ToInt32(vendor.Trim(), 16), Convert.ToInt32(product.Trim(), 16)).FirstOrDefault();
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                // An id that is not hex finds no scanner, like an empty one.
                return null;
            }
        }

        /// <summary>
        /// F4 01 id 10 start count byteCount(2) data CRC, or null when data holds fewer than
        /// 2·count bytes.
        /// </summary>
        internal static byte[] WriteFrame(byte mcuId, ushort startRegister, uint count, byte[] data)
        {
            int byteCount = (int)count * 2;
            if (data == null || data.Length < byteCount)
            {
                return null;
            }
            byte[] frame = new byte[12 + byteCount];
            frame[0] = 0xF4;
            frame[1] = 0x01;
            frame[2] = mcuId;
            frame[3] = 0x10;
            frame[4] = (byte)(startRegister >> 8);
            frame[5] = (byte)startRegister;
            frame[6] = (byte)(count >> 8);
            frame[7] = (byte)count;
            frame[8] = (byte)(byteCount >> 8);
            frame[9] = (byte)byteCount;
            Array.Copy(data, 0, frame, 10, byteCount);
            CRC.CRC16(ref frame);
            return frame;
        }

        /// <summary>
        /// The data bytes of a read reply (from byte 6 to the CRC), or null when there is no reply
        /// or the length is not 2·count. Send has already matched the function code.
        /// </summary>
        internal static byte[] ReplyData(byte[] reply, ushort count)
        {
            if (reply == null || reply.Length != 8 + count * 2)
            {
                return null;
            }
            byte[] data = new byte[count * 2];
            Array.Copy(reply, 6, data, 0, data.Length);
            return data;
        }

        /// <summary>
        /// WriteTest of a channel that does not speak the USB format: a read frame
        /// (F4 01 id fc start count CRC) becomes channel.Read and a function-16 frame channel.Write,
        /// and the answer comes back as the device would give it over USB (read: F4 01 id fc
        /// byteCount(2) data CRC; write: the 10-byte echo). The MCU id is only copied. Null for a
        /// frame of any other shape, a bad CRC or no answer.
        /// </summary>
        internal static byte[] WriteTestOver(ICommunication channel, byte[] frame)
        {
            if (frame == null || frame.Length < 10 || frame[0] != 0xF4 || frame[1] != 0x01 || !CRC.IsCRC16(frame))
            {
                return null;
            }
            byte functionCode = frame[3];
            ushort start = (ushort)(frame[4] << 8 | frame[5]);
            ushort count = (ushort)(frame[6] << 8 | frame[7]);
            byte[] reply;
            if (functionCode == 0x10)
            {
                if (frame.Length != 12 + count * 2)
                {
                    return null;
                }
                byte[] data = new byte[count * 2];
                Array.Copy(frame, 10, data, 0, data.Length);
                if (!channel.Write(start, count, data))
                {
                    return null;
                }
                reply = new byte[10];
                Array.Copy(frame, reply, 8);
            }
            else
            {
                byte[] data = frame.Length == 10 ? channel.Read(functionCode, start, count) : null;
                if (data == null)
                {
                    return null;
                }
                reply = new byte[8 + data.Length];
                reply[0] = 0xF4;
                reply[1] = 0x01;
                reply[2] = frame[2];
                reply[3] = functionCode;
                reply[4] = (byte)(data.Length >> 8);
                reply[5] = (byte)data.Length;
                Array.Copy(data, 0, reply, 6, data.Length);
            }
            CRC.CRC16(ref reply);
            return reply;
        }

        /// <summary>
        /// Cuts a frame into output reports: byte 0 is the report id (0), the frame follows in
        /// reportLength − 1 byte pieces, and the last report is padded with zeros.
        /// </summary>
        internal static List<byte[]> SplitReports(byte[] frame, int reportLength)
        {
            int size = reportLength - 1;
            List<byte[]> reports = new List<byte[]>();
            for (int i = 0; i < frame.Length; i += size)
            {
                byte[] report = new byte[reportLength];
                Array.Copy(frame, i, report, 1, Math.Min(size, frame.Length - i));
                reports.Add(report);
            }
            return reports;
        }

        /// <summary>
        /// Reads input reports (report id in byte 0) until the reply their header announces is
        /// complete and returns it without padding, or null when its CRC is bad or the data is not
        /// a reply (it does not start F4 01, or runs past the longest reply a 2-byte count allows).
        /// </summary>
        internal static byte[] Reassemble(Func<byte[]> readReport)
        {
            List<byte> received = new List<byte>();
            while (true)
            {
                byte[] report = readReport();
                for (int i = 1; i < report.Length; i++)
                {
                    received.Add(report[i]);
                }
                if ((received.Count >= 2 && (received[0] != 0xF4 || received[1] != 0x01)) || received.Count > 0x10008)
                {
                    return null;
                }
                int length = ReplyLength(received);
                if (length > 0 && received.Count >= length)
                {
                    byte[] reply = received.GetRange(0, length).ToArray();
                    return CRC.IsCRC16(reply) ? reply : null;
                }
            }
        }

        /// <summary>
        /// The length of the reply whose first bytes are given, or 0 while too few bytes are in to
        /// tell: 10 for a write (function 0x10), 7 for an exception (function | 0x80), for the
        /// fitting-mode frame (0xCC) the shortest prefix that ends in a valid CRC, and
        /// otherwise 6 + the byte count in bytes 4..5 + 2.
        /// </summary>
        internal static int ReplyLength(IList<byte> received)
        {
            if (received.Count < 6)
            {
                return 0;
            }
            byte functionCode = received[3];
            if (functionCode == 0x10)
            {
                return 10;
            }
            // 0xCC has bit 7 set itself, so it is told apart before the exception rule.
            if (functionCode == 0xCC)
            {
                byte[] bytes = received.ToArray();
                for (int length = 6; length <= bytes.Length; length++)
                {
                    int crc = CRC.CRC16(bytes, length);
                    if (bytes[length - 2] == (byte)crc && bytes[length - 1] == (byte)(crc >> 8))
                    {
                        return length;
                    }
                }
                return 0;
            }
            if ((functionCode & 0x80) != 0)
            {
                return 7;
            }
            return 8 + (received[4] << 8 | received[5]);
        }
    }
}

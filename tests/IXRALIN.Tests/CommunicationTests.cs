using IXRALIN.ViewModel.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace IXRALIN.Tests
{
    public class CommunicationTests
    {
        static byte[] WithCrc(params byte[] bytes)
        {
            byte[] frame = bytes.Concat(new byte[2]).ToArray();
            CRC.CRC16(ref frame);
            return frame;
        }

        [Fact]
        public void Crc16IsModbusAndStoredLowByteFirst()
        {
            byte[] frame = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0x00, 0x00 };
            CRC.CRC16(ref frame);
            Assert.Equal(new byte[] { 0xC5, 0xCD }, frame[6..]);
            Assert.Equal(0xCDC5, CRC.CRC16(frame, frame.Length));
            Assert.True(CRC.IsCRC16(frame));

            frame[4] ^= 0x01;
            Assert.False(CRC.IsCRC16(frame));
            Assert.False(CRC.IsCRC16(new byte[] { 0x01 }));
        }

        [Fact]
        public void ModbusRtuFramesAndReplies()
        {
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0xC5, 0xCD }, Modbus.ReadFrame(1, 3, 0, 10));

            byte[] reply = WithCrc(0x01, 0x03, 0x04, 0x12, 0x34, 0x56, 0x78);
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, Modbus.ReadReplyData(reply, 1, 3, 2));
            Assert.Null(Modbus.ReadReplyData(reply, 1, 3, 3));                       // wrong length
            Assert.Null(Modbus.ReadReplyData(reply, 2, 3, 2));                       // another slave
            reply[4] ^= 0xFF;
            Assert.Null(Modbus.ReadReplyData(reply, 1, 3, 2));                       // bad CRC
            Assert.Null(Modbus.ReadReplyData(WithCrc(0x01, 0x83, 0x02), 1, 3, 2));   // exception

            byte[] write = Modbus.WriteFrame(1, 0x3C01, 2u, new byte[] { 0x00, 0x01, 0xC2, 0x00 });
            Assert.Equal(WithCrc(0x01, 0x10, 0x3C, 0x01, 0x00, 0x02, 0x04, 0x00, 0x01, 0xC2, 0x00), write);
            Assert.True(Modbus.IsWriteReply(WithCrc(0x01, 0x10, 0x3C, 0x01, 0x00, 0x02), 1, 0x3C01, 2u));
            Assert.False(Modbus.IsWriteReply(WithCrc(0x01, 0x10, 0x3C, 0x01, 0x00, 0x01), 1, 0x3C01, 2u));
            // A count in bytes instead of registers (200 registers, 200 bytes) cannot be framed.
            Assert.Null(Modbus.WriteFrame(1, 0x3000, 200u, new byte[200]));
        }

        [Fact]
        public void HidFramesAreSplitIntoReportsAndRepliesReassembled()
        {
            // The write frame is the one WriteBaudRateClick builds by hand: 2-byte byte count.
            byte[] write = HID.WriteFrame(2, 0x3C01, 2u, new byte[] { 0x00, 0x01, 0xC2, 0x00 });
            Assert.Equal(WithCrc(0xF4, 0x01, 0x02, 0x10, 0x3C, 0x01, 0x00, 0x02, 0x00, 0x04, 0x00, 0x01, 0xC2, 0x00), write);

            // A 76-byte WriteSet frame needs two 65-byte reports (report id + 64 bytes).
            List<byte[]> reports = HID.SplitReports(new byte[76], 65);
            Assert.Equal(2, reports.Count);
            Assert.All(reports, r => Assert.Equal(65, r.Length));

            // A 540-register read reply spans 17 reports and comes back without the padding.
            byte[] data = Enumerable.Range(0, 1080).Select(i => (byte)i).ToArray();
            byte[] reply = WithCrc(new byte[] { 0xF4, 0x01, 0x02, 0x04, 0x04, 0x38 }.Concat(data).ToArray());
            Queue<byte[]> incoming = new Queue<byte[]>(HID.SplitReports(reply, 65));
            Assert.Equal(17, incoming.Count);
            byte[] back = HID.Reassemble(incoming.Dequeue);
            Assert.Equal(reply, back);
            Assert.Equal(data, HID.ReplyData(back, 540));
            Assert.Null(HID.ReplyData(back, 539));

            // A write echo is 10 bytes; an exception 7; a bad CRC or a foreign start gives null.
            byte[] echo = WithCrc(0xF4, 0x01, 0x02, 0x10, 0x3C, 0x01, 0x00, 0x02);
            Assert.Equal(echo, HID.Reassemble(new Queue<byte[]>(HID.SplitReports(echo, 65)).Dequeue));
            Assert.Equal(7, HID.Reassemble(new Queue<byte[]>(HID.SplitReports(WithCrc(0xF4, 0x01, 0x02, 0x83, 0x02), 65)).Dequeue).Length);
            // The fitting-mode reply (0xCC has bit 7 set) is not cut as an exception.
            byte[] fit = WithCrc(0xF4, 0x01, 0x02, 0xCC, 0x02, 0x01);
            Assert.Equal(fit, HID.Reassemble(new Queue<byte[]>(HID.SplitReports(fit, 65)).Dequeue));
            reply[100] ^= 0xFF;
            Assert.Null(HID.Reassemble(new Queue<byte[]>(HID.SplitReports(reply, 65)).Dequeue));
            Assert.Null(HID.Reassemble(new Queue<byte[]>(HID.SplitReports(WithCrc(0x01, 0x03, 0x02, 0x00, 0x01), 65)).Dequeue));
        }

        [Fact]
        public void IsValidIPTakesDottedQuadsOnly()
        {
            Assert.True(ModBusTCP.Instance.IsValidIP("255.255.255.0"));
            Assert.False(ModBusTCP.Instance.IsValidIP("256.1.1.1"));
            Assert.False(ModBusTCP.Instance.IsValidIP("10.0.0"));
            Assert.False(ModBusTCP.Instance.IsValidIP("a.b.c.d"));
            Assert.False(ModBusTCP.Instance.IsValidIP(null));
        }

        /// <summary>
        /// A peer on the loopback address, on a thread of its own, that answers each request with
        /// answer(request); null leaves the request unanswered. It is stopped by disposing the
        /// listener.
        /// </summary>
        static TcpListener Peer(Func<byte[], byte[]> answer, SemaphoreSlim written = null)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Factory.StartNew(() =>
            {
                try
                {
                    using TcpClient client = listener.AcceptTcpClient();
                    NetworkStream stream = client.GetStream();
                    byte[] buffer = new byte[1024];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        byte[] reply = answer(buffer.Take(n).ToArray());
                        if (reply != null)
                        {
                            stream.Write(reply, 0, reply.Length);
                            written?.Release();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }, TaskCreationOptions.LongRunning);
            return listener;
        }

        static void Connect(TcpListener listener)
        {
            ModBusTCP.Instance.IpAddress = IPAddress.Loopback.ToString();
            ModBusTCP.Instance.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            ModBusTCP.Instance.Open();
        }

        [Fact]
        public void Rs485ExchangeReadsWritesAndGivesNullForExceptionsAndSilence()
        {
            // A slave (address 1) holding 00 01 C2 00 at 0x3C01; 0x3C02 answers with an exception,
            // anything else goes unanswered. The serial port's stream is this loopback stream.
            byte[] data = { 0x00, 0x01, 0xC2, 0x00 };
            TcpListener listener = Peer(request => (request[1], request[3]) switch
            {
                (0x03, 0x01) => WithCrc(new byte[] { 0x01, 0x03, 0x04 }.Concat(data).ToArray()),
                (0x10, 0x01) => WithCrc(request[..6]),
                (0x03, 0x02) => WithCrc(0x01, 0x83, 0x02),
                _ => null,
            });
            try
            {
                using TcpClient client = new TcpClient();
                client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 2000;

                Assert.Equal(data, Modbus.ReadReplyData(Modbus.Exchange(stream, Modbus.ReadFrame(1, 3, 0x3C01, 2), 9), 1, 3, 2));
                Assert.True(Modbus.IsWriteReply(Modbus.Exchange(stream, Modbus.WriteFrame(1, 0x3C01, 2u, data), 8), 1, 0x3C01, 2u));

                // The 5-byte exception reply ends the read before the 9 bytes of a data reply.
                byte[] exception = Modbus.Exchange(stream, Modbus.ReadFrame(1, 3, 0x3C02, 2), 9);
                Assert.Equal(WithCrc(0x01, 0x83, 0x02), exception);
                Assert.Null(Modbus.ReadReplyData(exception, 1, 3, 2));

                Assert.Null(Modbus.Exchange(stream, Modbus.ReadFrame(1, 3, 0x3C98, 2), 9));   // no answer
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void TcpChannelReadsWritesAndCarriesUsbFramesAgainstALoopbackPeer()
        {
            // A scanner (unit 1) holding 00 01 C2 00 at 0x3C01. It answers only the exact requests
            // below (MBAP: transaction, protocol 0, length, unit 1; then the PDU), echoing the
            // transaction: 0x3C02 with an exception, 0x3C03 as another transaction.
            TcpListener listener = Peer(request =>
            {
                byte[] pdu = BitConverter.ToString(request, 7) switch
                {
                    "03-3C-01-00-02" or "03-3C-03-00-02" => new byte[] { 0x03, 0x04, 0x00, 0x01, 0xC2, 0x00 },
                    "10-3C-01-00-02-04-00-01-C2-00" => request[7..12],
                    "03-3C-02-00-02" or "10-3C-02-00-01-02-AB-CD" => new byte[] { (byte)(request[7] | 0x80), 0x02 },
                    _ => null,
                };
                if (pdu == null || !request[2..7].SequenceEqual(new byte[] { 0, 0, 0, (byte)(request.Length - 6), 1 }))
                {
                    return null;
                }
                if (request[9] == 0x03)
                {
                    request[1] ^= 0xFF;
                }
                return request[..2].Concat(new byte[] { 0, 0, 0, (byte)(pdu.Length + 1), 1 }).Concat(pdu).ToArray();
            });
            try
            {
                Connect(listener);
                Assert.True(ModBusTCP.Instance.IsOpen());
                Assert.Equal(new byte[] { 0x00, 0x01, 0xC2, 0x00 }, ModBusTCP.Instance.Read(3, 0x3C01, 2));
                Assert.True(ModBusTCP.Instance.Write(0x3C01, 2u, new byte[] { 0x00, 0x01, 0xC2, 0x00 }));
                Assert.Null(ModBusTCP.Instance.Read(3, 0x3C02, 2));                  // exception
                Assert.False(ModBusTCP.Instance.Write(0x3C02, 1u, new byte[] { 0xAB, 0xCD }));
                Assert.Null(ModBusTCP.Instance.Read(3, 0x3C03, 2));                  // another transaction
                Assert.Null(ModBusTCP.Instance.Read(3, 0x3C98, 2));                  // no answer in time

                // WriteTest gives the answer back as the USB reply the callers parse from byte 6.
                byte[] usb = ModBusTCP.Instance.WriteTest(WithCrc(0xF4, 0x01, 0x01, 0x03, 0x3C, 0x01, 0x00, 0x02));
                Assert.Equal(WithCrc(0xF4, 0x01, 0x01, 0x03, 0x00, 0x04, 0x00, 0x01, 0xC2, 0x00), usb);
                Assert.Null(ModBusTCP.Instance.WriteTest(new byte[] { 0xF4, 0x01, 0x01, 0x03, 0x3C, 0x01, 0x00, 0x02, 0x00, 0x00 }));
            }
            finally
            {
                ModBusTCP.Instance.Close();
                listener.Stop();
            }
            Assert.False(ModBusTCP.Instance.IsOpen());
            Assert.Null(ModBusTCP.Instance.Read(3, 0x3C01, 2));
        }

        [Fact]
        public void TcpChannelCarriesTheStageTextCommands()
        {
            SemaphoreSlim written = new SemaphoreSlim(0);
            TcpListener listener = Peer(request => Encoding.UTF8.GetBytes("X1 MOTION " + Encoding.UTF8.GetString(request)), written);
            try
            {
                Connect(listener);
                ModBusTCP.Instance.Send(Encoding.UTF8.GetBytes("HEAD 50"));
                Assert.Equal("X1 MOTION HEAD 50", ModBusTCP.Instance.ReceiveData());

                // A manual move sends without reading the reply; the next exchange reads its own.
                ModBusTCP.Instance.Send(Encoding.UTF8.GetBytes("FOREWARD 90"));
                Assert.True(written.Wait(5000) && written.Wait(5000));   // the HEAD and FOREWARD replies are written
                Thread.Sleep(300);
                ModBusTCP.Instance.Send(Encoding.UTF8.GetBytes("TAIL 50"));
                Assert.Equal("X1 MOTION TAIL 50", ModBusTCP.Instance.ReceiveData());
            }
            finally
            {
                ModBusTCP.Instance.Close();
                listener.Stop();
            }
        }
    }
}

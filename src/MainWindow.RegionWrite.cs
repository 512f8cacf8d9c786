/*
 * Sends edited monitoring regions to the device and redraws them on the canvas. WriteRegion1,
 * WriteRegion2 and WriteRegion3 split a region's bytes into 64-byte HID frames of up to 52 payload
 * bytes. Write runs them on a Task with up to three write-and-read-back attempts per region and
 * compares the bytes before it reports. PortWriteTwoRegions and PortWriteThreeRegions instead turn
 * region data into per-bin distances scaled by text box values, encode each bin as two bytes of
 * distance × 40, high byte first, and redraw the region paths. They then pass one buffer to a
 * WritePortData overload, which writes it in 200-byte chunks and calls itself for the next region,
 * while DrawRevocation rebuilds all four region contours from a list of entries and
 * LightUndoRedoIcons colors two text blocks from Revocation and ReverseRevocation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 写区域2
        /// </summary>
        private byte[] WriteRegion2()
        {
            // regionBytes holds the encoded region; the loop reads its first
            // DoubleAzimuthResolution bytes, and on success the same array is returned so Write
            // can compare it with what the device reads back.
            byte[] regionBytes = GetByteArray(DataToArrayList(ViewModel.Common.DrawRegion.Region2), ViewModel.Common.DrawRegion.Region2);


            bool writeFailed = false;
            // One 64-byte buffer is reused for every frame: bytes 0–9 are the header, and a full
            // frame's 52 payload bytes fill 10–61 before the frame goes through CRC16(ref frame).
            // The buffer is never cleared, so a short last frame keeps the previous frame's bytes
            // after its CRC, and the whole 64-byte array is passed to Send each time.
            byte[] frame = new byte[64];
            // Default start register 12288 (0x3000); RadarMode 1 switches to 30000 (0x7530). These
            // equal the hex strings "3000" and "7530" that PortWriteTwoRegions passes to
            // WritePortData for region 2.
            int startRegister = 12288;
            if (RadarMode == 1)
                startRegister = 30000;
            // For LS01_SF_V2 the bank is selected first through register 41000, and region 2 then
            // starts at 42101, which overrides the RadarMode choice.
            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.LS01_SF_V2)
            {
                SetControlRegionNum(Bank);
                startRegister = 42101;
            }
            // i is the byte offset into regionBytes and steps by the 52-byte payload. With
            // DoubleAzimuthResolution 1080, i runs 0, 52, …, 1040: twenty full frames carry 1040
            // bytes and one last frame carries the remaining 40.
            for (int i = 0; i < DoubleAzimuthResolution; i += 52)
            {

                // Header: 0xF4, 0x01, the MCU id, then function code 0x10; bytes 4–5 take the
                // start register, high byte first.
                frame[0] = 0xF4;
                frame[1] = 0x01;
                frame[2] = CommunicationMCUID;
                frame[3] = 0x10;
                // Each register holds two payload bytes, so the address advances by i/2. For
                // example, i = 104 gives startRegister + 52.
                int address = startRegister + i / 2;
                // AGV, BasicsMIMO and FunctionalSafety from software 6.4.1 on are addressed from
                // the per-bank table, so the RadarMode and LS01_SF_V2 choices above do not affect
                // them. Bank is 1-based here: Bank 0 would index −1 and throw.
                if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO || (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.4.1")) >= 0))
                {
                    // Only the low 16 bits of the register number reach the frame, split into high
                    // byte then low byte.
                    frame[4] = (byte)((Region2RegisterAddress[Bank - 1] + i / 2) >> 8);
                    frame[5] = (byte)(Region2RegisterAddress[Bank - 1] + i / 2);
                }
                else
                {
                    frame[4] = (byte)(address >> 8);
                    frame[5] = (byte)address;
                }
                // A frame is full while at least 52 bytes remain from i. With 1080 bytes this
                // holds up to i = 988 (988 + 52 = 1040) and fails at i = 1040, which takes the
                // else branch.
                if (i + 52 <= DoubleAzimuthResolution)
                {
                    frame[6] = 0;
                    frame[7] = 27;
                    frame[8] = 0;
                    frame[9] = 52;
                    Array.Copy(regionBytes, i, frame, 10, 52);
                    ViewModel.Common.CRC.CRC16(ref frame);
                }
                else
                {
                    // The last frame carries only the remaining bytes. lastLength is below 52
                    // here, and it is halved for the first length field, so it is expected to be
                    // even.
                    int lastLength = DoubleAzimuthResolution - i;
                    // Worked example with 1080 bytes and i = 1040: lastLength is 40, so bytes 6–7
                    // become 0x00, 0x14 (20) and bytes 8–9 become 0x00, 0x28 (40). The payload
                    // fills bytes 10–49 and the CRC goes to 50–51.
                    frame[6] = (byte)(lastLength / 2 >> 8);
                    frame[7] = (byte)(lastLength / 2);
                    frame[8] = (byte)(lastLength >> 8);
                    frame[9] = (byte)lastLength;
                    Array.Copy(regionBytes, i, frame, 10, lastLength);
                    // The length overload is given lastLength + 12 bytes of frame, and its result
                    // is stored low byte first directly after the payload instead of at the end of
                    // the 64-byte buffer.
                    int crcResult = ViewModel.Common.CRC.CRC16(frame, lastLength + 12);
                    //CRC放最后
                    frame[lastLength + 10] = (byte)crcResult;
                    frame[lastLength + 11] = (byte)(crcResult >> 8);
                }
                // A null reply (none in time, a bad CRC or an exception reply) fails the write.
                if (HID.Instance.Send(frame) == null)
                {
                    ViewModel.Common.ReadAndWritetxt.Instance.Debug("写区域2CRC校验失败");
                    // writeFailed makes the method return
                    // null, which the caller treats as a failed write.
                    writeFailed = true;
                    // break stops at the first failed frame; the frames sent before it are not
                    // resent or undone here.
                    break;
                }

            }

            if (writeFailed)
            {
                return null;
            }


            return regionBytes;


        }

        /// <summary>
        /// Writes bank as a single register at 41000, with the high byte 0.
        /// </summary>
        private void SetControlRegionNum(int bank)
        {

            // Writes one register (count 1) with bytes { 0, bank }, so a bank above 255 would be
            // cut to its low byte by the cast. WriteRegion1 and WriteRegion2 call it before their
            // LS01_SF_V2 frames, so the bank is chosen before region data is sent.
            HID.Instance.Write(41000, 1, new byte[2] { 0, (byte)bank });


        }
        /// <summary>
        /// 写区域1
        /// </summary>
        private byte[] WriteRegion1()
        {
            // Region 1 is built the same way WriteRegion2 builds region 2; the framing below is
            // the same, and only the addresses and log text differ.
            byte[] regionBytes = GetByteArray(DataToArrayList(ViewModel.Common.DrawRegion.Region1), ViewModel.Common.DrawRegion.Region1);

            bool writeFailed = false;
            byte[] frame = new byte[64];
            // Default 13056 (0x3300) and the RadarMode 1 value 32000 (0x7D00) equal the "3300" and
            // "7D00" that the string WritePortData uses for region 1; LS01_SF_V2 moves region 1 to
            // 41001.
            int startRegister = 13056;
            if (RadarMode == 1)
                startRegister = 32000;
            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.LS01_SF_V2)
            {
                SetControlRegionNum(Bank);
                startRegister = 41001;
            }
            for (int i = 0; i < DoubleAzimuthResolution; i += 52)
            {
                frame[0] = 0xF4;
                frame[1] = 0x01;
                frame[2] = CommunicationMCUID;
                frame[3] = 0x10;
                int address = startRegister + i / 2;
                // Same product and version rule as WriteRegion2, but read from
                // Region1RegisterAddress, so Bank must again be at least 1.
                if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO || (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.4.1")) >= 0))
                {
                    frame[4] = (byte)((Region1RegisterAddress[Bank - 1] + i / 2) >> 8);
                    frame[5] = (byte)(Region1RegisterAddress[Bank - 1] + i / 2);
                }
                else
                {
                    frame[4] = (byte)(address >> 8);
                    frame[5] = (byte)(address);
                }

                if (i + 52 <= DoubleAzimuthResolution)
                {
                    frame[6] = 0;
                    frame[7] = 27;
                    frame[8] = 0;
                    frame[9] = 52;
                    Array.Copy(regionBytes, i, frame, 10, 52);
                    ViewModel.Common.CRC.CRC16(ref frame);
                }
                else
                {
                    int lastLength = DoubleAzimuthResolution - i;
                    frame[6] = (byte)(lastLength / 2 >> 8);
                    frame[7] = (byte)(lastLength / 2);
                    frame[8] = (byte)(lastLength >> 8);
                    frame[9] = (byte)(lastLength);
                    Array.Copy(regionBytes, i, frame, 10, lastLength);
                    int crcResult = ViewModel.Common.CRC.CRC16(frame, lastLength + 12);
                    //CRC放最后
                    frame[lastLength + 10] = (byte)crcResult;
                    frame[lastLength + 11] = (byte)(crcResult >> 8);
                }
                // A null reply ends the loop and makes the method return null, which Write counts
                // as a failed attempt for region 1.
                if (HID.Instance.Send(frame) == null)
                {
                    ViewModel.Common.ReadAndWritetxt.Instance.Debug("写区域1CRC校验失败");
                    writeFailed = true;
                    break;
                }
            }

            if (writeFailed)
            {
                return null;
            }


            return regionBytes;
        }
        /// <summary>
        /// 写区域3
        /// </summary>
        private byte[] WriteRegion3()
        {
            byte[] regionBytes = GetByteArray(DataToArrayList(ViewModel.Common.DrawRegion.Region3), ViewModel.Common.DrawRegion.Region3);



            bool writeFailed = false;
            byte[] frame = new byte[64];
            // Region 3 has no default, RadarMode or LS01_SF_V2 address: every frame is addressed
            // from Region3RegisterAddress[Bank - 1] plus i / 2. Write calls it only for AGV and
            // BasicsMIMO.
            for (int i = 0; i < DoubleAzimuthResolution; i += 52)
            {
                frame[0] = 0xF4;
                frame[1] = 0x01;
                frame[2] = CommunicationMCUID;
                frame[3] = 0x10;
                frame[4] = (byte)((Region3RegisterAddress[Bank - 1] + i / 2) >> 8);
                frame[5] = (byte)(Region3RegisterAddress[Bank - 1] + i / 2);
                if (i + 52 <= DoubleAzimuthResolution)
                {
                    frame[6] = 0;
                    frame[7] = 27;
                    frame[8] = 0;
                    frame[9] = 52;
                    Array.Copy(regionBytes, i, frame, 10, 52);
                    ViewModel.Common.CRC.CRC16(ref frame);
                }
                else
                {
                    int lastLength = DoubleAzimuthResolution - i;
                    frame[6] = (byte)(lastLength / 2 >> 8);
                    frame[7] = (byte)(lastLength / 2);
                    frame[8] = (byte)(lastLength >> 8);
                    frame[9] = (byte)(lastLength);
                    Array.Copy(regionBytes, i, frame, 10, lastLength);
                    int crcResult = ViewModel.Common.CRC.CRC16(frame, lastLength + 12);
                    //CRC放最后
                    frame[lastLength + 10] = (byte)crcResult;
                    frame[lastLength + 11] = (byte)(crcResult >> 8);
                }
                if (HID.Instance.Send(frame) == null)
                {
                    ViewModel.Common.ReadAndWritetxt.Instance.Debug("写区域3CRC校验失败");
                    writeFailed = true;
                    break;
                }
            }

            if (writeFailed)
            {
                return null;
            }

            return regionBytes;
        }
        private void Write()
        {
            // The whole write, wait and read-back sequence runs inside this Task, which is started
            // at the end of the method. The waiting text and animation flag are changed through
            // the dispatcher.
            Task writeTask = new Task(() =>
            {

                try
                {
                    Application.Current?.Dispatcher.Invoke(new Action(() =>
                    {

                        MainVM.WaitingForText = FindResource("Downloading").ToString();
                        MainVM.WaiitingAnimationIsLoad = true;


                    }));

                    // Each flag is set once a region's read-back matches and is never reset
                    // between attempts, so a region verified in an earlier attempt stays verified.
                    bool region1Verified = false;
                    bool region2Verified = false;
                    bool region3Verified = false;
                    // LS01_SF_V2 writes region 1 and region 2 together in each of up to three
                    // attempts and checks them only after the device is closed and a wait has
                    // passed; other products write and check each region in a loop of its own.
                    if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.LS01_SF_V2)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            // If WriteRegion1 returns null, that attempt does nothing more: region
                            // 2 is not written and nothing is read back.
                            byte[] sentRegion1 = WriteRegion1();
                            if (sentRegion1 != null)
                            {
                                byte[] sentRegion2 = WriteRegion2();
                                if (sentRegion2 != null)
                                {
                                    // Read-back starts only after the device is closed and the
                                    // sleep ends, so every LS01_SF_V2 attempt that gets this far
                                    // takes at least 2 s, or 10 s on software before 1.0.10.
                                    HID.Instance.CloseDevice();
                                    Thread.Sleep(SoftwareVersion.CompareTo(new Version("1.0.10")) >= 0 ? 2000 : 10000);
                                    // Both lists are emptied after each successful write of both
                                    // regions and before the comparison, so they are cleared even
                                    // when verification then fails.
                                    Revocation.Clear();
                                    ReverseRevocation.Clear();

                                    byte[] readBack1 = ReadMemoryRegion1Data();
                                    if (sentRegion1 != null && readBack1 != null)
                                    {
                                        bool matches = true;
                                        // Only the first DoubleAzimuthResolution bytes are
                                        // compared, and both arrays must be at least that long; a
                                        // shorter one throws IndexOutOfRangeException, which ends
                                        // the whole task in the catch below.
                                        for (int j = 0; j < DoubleAzimuthResolution; j++)
                                        {
                                            if (sentRegion1[j] != readBack1[j])
                                            {
                                                matches = false;
                                                break;
                                            }
                                        }
                                        if (matches)
                                        {
                                            region1Verified = true;
                                        }
                                    }
                                    byte[] readBack2 = ReadMemoryRegion2Data();
                                    if (sentRegion2 != null && readBack2 != null)
                                    {
                                        bool matches = true;
                                        for (int j = 0; j < DoubleAzimuthResolution; j++)
                                        {
                                            if (sentRegion2[j] != readBack2[j])
                                            {
                                                matches = false;
                                                break;
                                            }
                                        }
                                        if (matches)
                                        {
                                            region2Verified = true;
                                        }
                                    }

                                    // The attempts stop only when both regions are verified;
                                    // otherwise the next attempt rewrites both, even one that
                                    // already matched.
                                    if (region1Verified & region2Verified)
                                    {
                                        break;
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            // The read-back runs even when WriteRegion1 returned null, but only a
                            // non-null pair is compared, so a failed write just uses up one of the
                            // three attempts.
                            byte[] sentRegion1 = WriteRegion1();
                            byte[] readBack1 = ReadMemoryRegion1Data();
                            if (sentRegion1 != null && readBack1 != null)
                            {
                                bool matches = true;
                                for (int j = 0; j < DoubleAzimuthResolution; j++)
                                {
                                    if (sentRegion1[j] != readBack1[j])
                                    {
                                        matches = false;
                                        break;
                                    }
                                }
                                if (matches)
                                {
                                    region1Verified = true;
                                    break;
                                }
                            }
                        }
                        // Region 2 is attempted even if region 1 never verified; the result
                        // message below still reports failure in that case.
                        for (int i = 0; i < 3; i++)
                        {
                            byte[] sentRegion2 = WriteRegion2();
                            byte[] readBack2 = ReadMemoryRegion2Data();
                            if (sentRegion2 != null && readBack2 != null)
                            {
                                bool matches = true;
                                for (int j = 0; j < DoubleAzimuthResolution; j++)
                                {
                                    if (sentRegion2[j] != readBack2[j])
                                    {
                                        matches = false;
                                        break;
                                    }
                                }
                                if (matches)
                                {
                                    region2Verified = true;
                                    break;
                                }
                            }
                        }
                    }

                    // Only AGV and BasicsMIMO have a third region; for every other product
                    // region3Verified is set true so it does not block success.
                    if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            byte[] sentRegion3 = WriteRegion3();
                            // Up to three write-and-read-back attempts, as for the other regions;
                            // the loop stops at the first match.
                            byte[] readBack3 = ReadMemoryRegion3Data();
                            if (sentRegion3 != null && readBack3 != null)
                            {
                                bool matches = true;
                                for (int j = 0; j < DoubleAzimuthResolution; j++)
                                {
                                    if (sentRegion3[j] != readBack3[j])
                                    {
                                        matches = false;
                                        break;
                                    }
                                }
                                if (matches)
                                {
                                    region3Verified = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        region3Verified = true;
                    }

                    // The waiting indicator is cleared before the result message is shown.
                    Application.Current?.Dispatcher.Invoke(new Action(() =>
                    {

                        MainVM.WaitingForText = "";
                        MainVM.WaiitingAnimationIsLoad = false;
                    }));

                    // Success needs all three flags. From software 1.0.10 on, the success text
                    // tells the user that the settings take effect only after the menu's download
                    // option is used; older versions show the WriteDataSuccessfully resource.
                    if (region1Verified && region2Verified && region3Verified)
                    {
                        if (SoftwareVersion.CompareTo(new Version("1.0.10")) >= 0)
                        {
                            资源.MessageBox.Success("写区域设置完成，请点击菜单栏下载选项使设置生效");
                        }
                        else
                        {
                            资源.MessageBox.Success(FindResource("WriteDataSuccessfully"));
                        }
                    }
                    else
                    {
                        资源.MessageBox.Warning(FindResource("DataWriteFailure"));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are only logged here; no message box is shown for them.
                    ViewModel.Common.ReadAndWritetxt.Instance.Debug(ex.ToString());
                }

            });
            // Write returns right after starting the task and does not wait for its result.
            writeTask.Start();
        }

        private void PortWriteTwoRegions()
        {
            try
            {
                // Region 2 goes into the first DoubleAzimuthResolution bytes of regionBytes and region 1
                // into the next block. With regionBytes at 2176 bytes, DoubleAzimuthResolution can be at
                // most 1088.
                double[] distances = new double[AzimuthResolution];
                byte[] regionBytes = new byte[2176];
                // TextBox1 is a percentage scale for region 2 (150 gives 1.5) and TextBox3 an
                // offset in 1/40 units (20 adds 0.5), which matches the × 40 encoding below.
                // int.Parse throws on non-numeric text; the catch logs it and nothing is written.
                double scale = int.Parse(TextBox1.Text) / 100.0;
                distances = GetDataDouble(ViewModel.Common.DrawRegion.Region2);
                double offset = int.Parse(TextBox3.Text) / 40.0;
                // The same scale and offset are applied to R of each polar point in the lists
                // DataToArrayList returns; the bytes below are encoded from the distances array,
                // not from these points.
                foreach (var item in DataToArrayList(ViewModel.Common.DrawRegion.Region2))
                {
                    foreach (var polar in item.PolarCoordinatesList)
                    {
                        polar.R = polar.R * scale + offset;
                    }
                }

                Point[] region2Points = new Point[AzimuthResolution];

                // Each bin is scaled, offset and clamped to 0..AdjustableDistance, then placed at
                // angle 225° − StepSize × i for drawing, so bin 0 sits at 225° and the angle falls
                // as the index rises.
                for (int i = 0; i < AzimuthResolution; i++)
                {
                    distances[i] = distances[i] * scale + offset;
                    distances[i] = Math.Min(distances[i], AdjustableDistance);
                    distances[i] = Math.Max(distances[i], 0);
                    region2Points[i] = Tool.Conversion.ConvertPolarToCartesian(distances[i], Math.PI * ((225d - (StepSize * i)) / 180));
                }
                string region2Markup = Drawpolygons2(region2Points);

                int byteIndex = 0;
                // Two bytes per bin, high byte first, as distance × 40: 1.5 gives 60, stored as
                // 0x00, 0x3C. A zero bin only skips its two bytes, which stay 0 because
                // regionBytes is new.
                for (int i = 0; i < distances.Length; i++)
                {
                    if (distances[i] == 0)
                    {
                        byteIndex += 2;
                    }
                    else
                    {
                        regionBytes[byteIndex++] = (byte)((int)(distances[i] * 40) >> 8);
                        regionBytes[byteIndex++] = (byte)(distances[i] * 40);
                    }
                }

                Array.Clear(distances, 0, distances.Length);
                // Region 1 takes its scale from TextBox2 and its offset from TextBox4, in the same
                // units as TextBox1 and TextBox3.
                scale = int.Parse(TextBox2.Text) / 100.0;
                distances = GetDataDouble(ViewModel.Common.DrawRegion.Region1);
                offset = int.Parse(TextBox4.Text) / 40.0;
                foreach (var item in DataToArrayList(ViewModel.Common.DrawRegion.Region1))
                {
                    foreach (var polar in item.PolarCoordinatesList)
                    {
                        polar.R = polar.R * scale + offset;
                    }
                }
                Point[] region1Points = new Point[AzimuthResolution];

                for (int i = 0; i < AzimuthResolution; i++)
                {
                    distances[i] = distances[i] * scale + offset;
                    distances[i] = Math.Min(distances[i], AdjustableDistance);
                    distances[i] = Math.Max(distances[i], 0);
                    region1Points[i] = Tool.Conversion.ConvertPolarToCartesian(distances[i], Math.PI * ((225d - (StepSize * i)) / 180));
                }
                string region1Markup = Drawpolygons2(region1Points);

                // Region 1's block starts right after region 2's, at DoubleAzimuthResolution, the
                // offset from which WritePortData copies the second region.
                byteIndex = DoubleAzimuthResolution;
                for (int i = 0; i < distances.Length; i++)
                {
                    if (distances[i] == 0)
                    {
                        byteIndex += 2;
                    }
                    else
                    {
                        regionBytes[byteIndex++] = (byte)((int)(distances[i] * 40) >> 8);
                        regionBytes[byteIndex++] = (byte)(distances[i] * 40);
                    }
                }
                // RegionPath[0] shows region 1 (region1Markup) and RegionPath[1] shows region 2 (region2Markup).
                FillColor = COLOR[0];
                canvas.Children.Remove(RegionPath[0]);
                RegionPath[0] = DrawPath(region1Markup);
                canvas.Children.Add(RegionPath[0]);
                FillColor = COLOR[1];
                canvas.Children.Remove(RegionPath[1]);
                RegionPath[1] = DrawPath(region2Markup);
                canvas.Children.Add(RegionPath[1]);
                // FunctionalSafety from 7.0.0 on writes region 2 at hex 7530 (30000) and every
                // other case at 3000 (12288); WritePortData then writes region 1 at 7D00 (32000)
                // or 3300 (13056).
                if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("7.0.0")) >= 0)
                {
                    WritePortData(regionBytes, "7530");
                }
                else
                {
                    WritePortData(regionBytes, "3000");
                }
            }
            catch (Exception ex)
            {
                ViewModel.Common.ReadAndWritetxt.Instance.Debug(ex.ToString());
            }
        }
        /// <summary>
        /// Writes DoubleAzimuthResolution bytes from hexAddress in chunks of 200 bytes (100
        /// registers) and reads each range back; only a null read counts as failure. After 3000 or
        /// 7530 it calls itself with the second half of data and the paired address, so data
        /// must then hold 2 * DoubleAzimuthResolution bytes.
        /// </summary>
        private void WritePortData(byte[] data, string hexAddress)
        {
            try
            {
                // remaining receives the next region's bytes only when this call is a first step
                // (3000 or 7530).
                byte[] remaining = new byte[DoubleAzimuthResolution];
                int i = 0;

                // Chunks are at most 200 bytes, which is 100 registers. With 1080 bytes there are
                // five 200-byte chunks at register offsets 0, 100, …, 400, then one 80-byte chunk
                // of 40 registers at offset 500.
                int chunkLength = DoubleAzimuthResolution - i > 200 ? 200 : DoubleAzimuthResolution - i;

                // hexAddress is parsed as base 16, so "3000" is register 12288 and "7530" is
                // 30000; the string itself is compared below to pick the next step.
                int address = Convert.ToInt32(hexAddress, 16);
                bool allWritten = false;
                while (i < DoubleAzimuthResolution)
                {
                    // allWritten is cleared at the top of each pass, so a break leaves it false and failure
                    // is reported. If DoubleAzimuthResolution is 0 the loop never runs, and
                    // failure is reported as well.
                    allWritten = false;
                    byte[] chunk = new byte[chunkLength];
                    for (int j = 0; j < chunk.Length; j++)
                    {
                        // The copy reads data from offset i, so data must hold
                        // DoubleAzimuthResolution bytes for this step.
                        chunk[j] = data[i + j];
                    }
                    if (!ICommunication.Write((ushort)address, (ushort)(chunkLength / 2), chunk))
                    {
                        break;
                    }
                    if (ICommunication.Read(0x03, (ushort)address, (ushort)(chunkLength / 2)) == null)
                    {
                        break;
                    }
                    // i steps by a fixed 200; only the last chunk can be shorter, and after it i
                    // reaches or passes the end, so the loop stops.
                    i += 200;
                    address = address + chunkLength / 2;
                    chunkLength = DoubleAzimuthResolution - i > 200 ? 200 : DoubleAzimuthResolution - i;
                    allWritten = true;
                }
                if (allWritten)
                {
                    // Any address other than 3000 and 7530, which includes the 3300 and 7D00 of
                    // the second call, ends the chain: the two buttons are re-enabled and success
                    // is shown.
                    if (hexAddress == "3000")
                    {
                        Array.Copy(data, DoubleAzimuthResolution, remaining, 0, DoubleAzimuthResolution);
                        WritePortData(remaining, "3300");
                    }
                    else if (hexAddress == "7530")
                    {
                        Array.Copy(data, DoubleAzimuthResolution, remaining, 0, DoubleAzimuthResolution);
                        WritePortData(remaining, "7D00");
                    }
                    else
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            MainVM.Button3IsEnable = true;
                            MainVM.Button2IsEnable = true;
                        }));

                        资源.MessageBox.Success(FindResource("WriteDataSuccessfully"));
                    }
                }
                else
                {
                    // A failure at either step re-enables Button2 and Button3 before the warning
                    // is shown.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        MainVM.Button3IsEnable = true;
                        MainVM.Button2IsEnable = true;
                    }));
                    资源.MessageBox.Warning(FindResource("DataWriteFailure"));
                }
            }
            catch (Exception ex)
            {
                // An exception, such as an index past the end of data, is only logged here.
                ViewModel.Common.ReadAndWritetxt.Instance.Debug(ex.ToString());
            }
        }

        /// <summary>
        /// Builds all three regions into regionBytes at offsets 0, DoubleAzimuthResolution and 2160, then
        /// writes them as one chain starting at the bank's region 1 address. The fixed 2160 offset
        /// puts regions 2 and 3 side by side only when DoubleAzimuthResolution is 1080.
        /// </summary>
        private void PortWriteThreeRegions()
        {

            // Each region fills AzimuthResolution bins of two bytes, so a block is 2 ×
            // AzimuthResolution bytes; 3240 holds three such blocks when that is 1080.
            byte[] regionBytes = new byte[3240];
            double[] distances = new double[AzimuthResolution];

            #region 区域1
            // Region 1 is binned here directly from its polar points, starting from all-zero bins,
            // and not through GetDataDouble.
            foreach (var item in DataToArrayList(ViewModel.Common.DrawRegion.Region1))
            {
                foreach (var polar in item.PolarCoordinatesList)
                {
                    // Q is in radians and becomes degrees via Round(…, 2); d = 225 minus that
                    // angle. d in 0..269.5 is kept, d below −90 is wrapped by adding 360, and d
                    // above 269.5 or in −90..0 is skipped. Examples: 90° gives d = 135; 330° gives
                    // −105, wrapped to 255; 270° gives −45 and is skipped.
                    double rad = Round(polar.Q * 180 / Math.PI, 2);
                    if ((225 - rad) >= 0 && (225 - rad) < 90)
                    {
                        rad = 225 - rad;
                    }
                    else
                    {
                        if ((225 - rad) > 269.5 || ((225 - rad) < 0 && (225 - rad) >= -90))
                        {
                            continue;
                        }
                        else if ((225 - rad) < -90)
                        {
                            rad = (225 - rad) + 360;
                        }
                        else
                        {
                            rad = (225 - rad);
                        }
                    }
                    // The bin index is d × 4 for RadarMode 1 and d × 2 otherwise, truncated: d =
                    // 135 gives 540 or 270. With d up to 269.5 the largest index is 1078 or 539,
                    // so distances must have more bins than that or the indexing throws.
                    int index;
                    if (RadarMode == 1)
                    {
                        index = (int)(rad * 4);
                    }
                    else
                    {
                        index = (int)(rad * 2);
                    }
                    // Operation true raises a bin to at least R; false lowers it to at most R.
                    // Since bins start at 0, a false point with non-negative R on an untouched bin
                    // leaves it at 0.
                    if (item.Operation)
                    {
                        distances[index] = Math.Max(polar.R, distances[index]);
                    }
                    else
                    {
                        distances[index] = Math.Min(polar.R, distances[index]);
                    }
                }
            }

            #endregion
            // Scaling for region 1 comes after binning; the bins above were filled from unscaled
            // R, and both the bins and the points are scaled now.
            double scale = int.Parse(TextBox2.Text) / 100.0;
            double offset = int.Parse(TextBox4.Text) / 40.0;
            foreach (var item in DataToArrayList(ViewModel.Common.DrawRegion.Region1))
            {
                foreach (var polar in item.PolarCoordinatesList)
                {
                    polar.R = polar.R * scale + offset;
                }
            }
            Point[] region1Points = new Point[AzimuthResolution];

            for (int i = 0; i < AzimuthResolution; i++)
            {
                distances[i] = distances[i] * scale + offset;
                distances[i] = Math.Min(AdjustableDistance, distances[i]);
                distances[i] = Math.Max(distances[i], 0);
                region1Points[i] = Tool.Conversion.ConvertPolarToCartesian(distances[i], Math.PI * ((225d - ((StepSize) * i)) / 180));
            }
            string region1Markup = Drawpolygons2(region1Points);
            int byteIndex = 0;
            // Unlike PortWriteTwoRegions, zero bins are written too, so every byte of each region's block
            // is set.
            for (int i = 0; i < distances.Length; i++)
            {
                // (int)(d × 40) >> 8 is the high byte: 2.0 gives 80, stored as 0x00, 0x50.
                regionBytes[byteIndex++] = (byte)((int)(distances[i] * 40) >> 8);
                regionBytes[byteIndex++] = (byte)(distances[i] * 40);
            }

            Array.Clear(distances, 0, distances.Length);
            // Regions 2 and 3 take their bins from GetDataDouble, unlike region 1 above.
            distances = GetDataDouble(ViewModel.Common.DrawRegion.Region2);
            #region 区域2
            // Region 2 uses TextBox1 and TextBox3, as in PortWriteTwoRegions; region 3 below uses
            // TextBox5 and TextBox6.
            scale = int.Parse(TextBox1.Text) / 100.0;
            offset = int.Parse(TextBox3.Text) / 40.0;
            foreach (var item in DataToArrayList(ViewModel.Common.DrawRegion.Region2))
            {
                foreach (var polar in item.PolarCoordinatesList)
                {
                    polar.R = polar.R * scale + offset;
                }
            }
            Point[] region2Points = new Point[AzimuthResolution];

            for (int i = 0; i < AzimuthResolution; i++)
            {
                distances[i] = distances[i] * scale + offset;
                distances[i] = Math.Min(AdjustableDistance, distances[i]);
                distances[i] = Math.Max(distances[i], 0);
                region2Points[i] = Tool.Conversion.ConvertPolarToCartesian(Math.Max(0, distances[i]), Math.PI * ((225d - ((StepSize) * i)) / 180));
            }
            string region2Markup = Drawpolygons2(region2Points);
            byteIndex = DoubleAzimuthResolution;
            for (int i = 0; i < distances.Length; i++)
            {
                regionBytes[byteIndex++] = (byte)((int)(distances[i] * 40) >> 8);
                regionBytes[byteIndex++] = (byte)(distances[i] * 40);
            }
            #endregion

            Array.Clear(distances, 0, distances.Length);
            distances = GetDataDouble(ViewModel.Common.DrawRegion.Region3);
            #region 区域3
            scale = int.Parse(TextBox5.Text) / 100.0;
            offset = int.Parse(TextBox6.Text) / 40.0;

            foreach (var item in DataToArrayList(ViewModel.Common.DrawRegion.Region3))
            {
                foreach (var polar in item.PolarCoordinatesList)
                {
                    polar.R = polar.R * scale + offset;
                }
            }
            Point[] region3Points = new Point[AzimuthResolution];

            for (int i = 0; i < AzimuthResolution; i++)
            {
                distances[i] = distances[i] * scale + offset;
                distances[i] = Math.Min(AdjustableDistance, distances[i]);
                distances[i] = Math.Max(distances[i], 0);
                region3Points[i] = Tool.Conversion.ConvertPolarToCartesian(Math.Max(0, distances[i]), Math.PI * ((225d - ((StepSize) * i)) / 180));
            }
            string region3Markup = Drawpolygons2(region3Points);
            // Region 3's block starts at a fixed 2160, not at 2 × DoubleAzimuthResolution;
            // regionBytes ends at 3240, so the 2 × AzimuthResolution bytes written here must fit
            // within 1080.
            byteIndex = 2160;
            for (int i = 0; i < distances.Length; i++)
            {
                regionBytes[byteIndex++] = (byte)((int)(distances[i] * 40) >> 8);
                regionBytes[byteIndex++] = (byte)(distances[i] * 40);
            }
            #endregion

            // Paths 0, 1 and 2 are replaced in region order, each after FillColor is set to the
            // COLOR entry of the same index.
            FillColor = COLOR[0];
            canvas.Children.Remove(RegionPath[0]);
            RegionPath[0] = DrawPath(region1Markup);
            canvas.Children.Add(RegionPath[0]);
            FillColor = COLOR[1];
            canvas.Children.Remove(RegionPath[1]);
            RegionPath[1] = DrawPath(region2Markup);
            canvas.Children.Add(RegionPath[1]);
            FillColor = COLOR[2];
            canvas.Children.Remove(RegionPath[2]);
            RegionPath[2] = DrawPath(region3Markup);
            canvas.Children.Add(RegionPath[2]);
            // The int overload starts the chain at the bank's region 1 address, so Bank must be at
            // least 1.
            WritePortData(regionBytes, Region1RegisterAddress[Bank - 1]);
        }

        /// <summary>
        /// Same chunked write as the string version, but for the per-bank addresses. The chain runs
        /// region 1, then region 2, then region 3, and the value of startAddress decides which step this call
        /// is.
        /// </summary>
        private void WritePortData(byte[] data, int startAddress)
        {


            byte[] remaining = new byte[DoubleAzimuthResolution];
            int i = 0;

            int chunkLength = DoubleAzimuthResolution - i > 200 ? 200 : DoubleAzimuthResolution - i;

            // startAddress is used directly as a register number, with no hex parsing, and is
            // compared with the bank tables below to find the next step.
            int address = startAddress;
            bool allWritten = false;
            while (i < DoubleAzimuthResolution)
            {
                allWritten = false;
                byte[] chunk = new byte[chunkLength];
                for (int j = 0; j < chunk.Length; j++)
                {
                    chunk[j] = data[i + j];
                }
                if (!ICommunication.Write((ushort)address, (ushort)(chunkLength / 2), chunk))
                {
                    break;
                }
                if (ICommunication.Read(0x03, (ushort)address, (ushort)(chunkLength / 2)) == null)
                {
                    break;
                }
                i += 200;
                address = address + chunkLength / 2;
                chunkLength = DoubleAzimuthResolution - i > 200 ? 200 : DoubleAzimuthResolution - i;
                allWritten = true;
            }
            if (allWritten)
            {
                // The first step passes on 2160 bytes from offset DoubleAzimuthResolution, which
                // are regions 2 and 3 of a 3240-byte buffer when that offset is 1080; data must
                // hold DoubleAzimuthResolution + 2160 bytes or Array.Copy throws. The second step
                // then passes the bytes after its first DoubleAzimuthResolution, which are region
                // 3. Branches are tested in order, so if two tables held the same address for a
                // bank, the first match would decide.
                if (startAddress == Region1RegisterAddress[Bank - 1])
                {
                    remaining = new byte[2160];
                    Array.Copy(data, DoubleAzimuthResolution, remaining, 0, 2160);
                    WritePortData(remaining, Region2RegisterAddress[Bank - 1]);
                }
                else if (startAddress == Region2RegisterAddress[Bank - 1])
                {
                    Array.Copy(data, DoubleAzimuthResolution, remaining, 0, DoubleAzimuthResolution);
                    WritePortData(remaining, Region3RegisterAddress[Bank - 1]);
                }
                else
                {
                    // The region 3 step, or any address that matches neither table, ends the chain
                    // with the buttons re-enabled and a success message.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        MainVM.Button2IsEnable = true;
                        MainVM.Button3IsEnable = true;
                    }));
                    资源.MessageBox.Success(FindResource("WriteDataSuccessfully"));
                }
            }
            else
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    MainVM.Button2IsEnable = true;
                    MainVM.Button3IsEnable = true;
                }));
                资源.MessageBox.Warning(FindResource("DataWriteFailure"));
            }

        }
        private void LightUndoRedoIcons()
        {
            // TextBlock1 is lit while Revocation holds items and TextBlock2 while
            // ReverseRevocation does; an empty list turns its block gray. The work runs through
            // the dispatcher, so this may be called from a thread other than the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (Revocation.Count != 0)
                {
                    TextBlock1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#59acff"));
                }
                else
                {
                    TextBlock1.Foreground = Brushes.Gray;
                }
                if (ReverseRevocation.Count != 0)
                {
                    TextBlock2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#59acff"));
                }
                else
                {
                    TextBlock2.Foreground = Brushes.Gray;
                }

            }));
        }

        /// <summary>
        /// Rebuilds the four region contours from entries and redraws their paths. figureAndColor.Flag
        /// selects the contour and must be 0 to 3.
        /// </summary>
        private void DrawRevocation(List<ViewModel.FigureAndColor> entries)
        {
            #region 区域绘制优化
            // Four contours of AzimuthResolution bins each, one per Flag value 0–3, all starting
            // at 0; entries are applied in list order.
            List<double[]> contours = new List<double[]>();
            for (int i = 0; i < 4; i++)
            {
                contours.Add(new double[AzimuthResolution]);
            }
            foreach (var figureAndColor in entries)
            {
                // An entry with no ArrayList resets its contour to 0 and discards every earlier
                // entry for that Flag, so later entries rebuild the contour from empty.
                if (figureAndColor.ArrayList == null)
                {
                    #region 清空组
                    for (int i = 0; i < AzimuthResolution; i++)
                    {
                        contours[(int)figureAndColor.Flag][i] = 0;
                    }
                    #endregion
                    continue;
                }
                foreach (var item in figureAndColor.ArrayList)
                {
                    // A single item with no point list ends the method at once, and no contour is
                    // drawn, not even those already built.
                    if (item.PolarCoordinatesList == null)
                    {
                        return;
                    }
                    foreach (var polar in item.PolarCoordinatesList)
                    {
                        // Same angle-to-bin mapping as PortWriteThreeRegions: degrees from Q, d =
                        // 225 − angle, skip or wrap, then index = d × 4 for RadarMode 1 or d × 2
                        // otherwise.
                        double rad = Round(polar.Q * 180 / Math.PI, 2);
                        if ((225 - rad) >= 0 && (225 - rad) < 90)
                        {
                            rad = 225 - rad;
                        }
                        else
                        {
                            if ((225 - rad) > 269.5 || ((225 - rad) < 0 && (225 - rad) >= -90))
                            {
                                continue;
                            }
                            else if ((225 - rad) < -90)
                            {
                                rad = (225 - rad) + 360;
                            }
                            else
                            {
                                rad = (225 - rad);
                            }
                        }
                        int index;
                        if (RadarMode == 1)
                        {
                            index = (int)(rad * 4);
                        }
                        else
                        {
                            index = (int)(rad * 2);
                        }
                        // R is capped at AdjustableDistance on the point itself before use, so the
                        // stored point changes as well as the bin.
                        polar.R = Math.Min(AdjustableDistance, polar.R);
                        if (item.Operation)
                        {
                            contours[(int)figureAndColor.Flag][index] = Math.Max(polar.R, contours[(int)figureAndColor.Flag][index]);
                        }
                        else
                        {
                            contours[(int)figureAndColor.Flag][index] = Math.Min(polar.R, contours[(int)figureAndColor.Flag][index]);
                        }
                        index++;
                    }
                }
            }


            // Each contour becomes a polygon with bin k at 225° − StepSize × k; a bin above
            // AdjustableDistance is drawn at distance 0.
            for (int i = 0; i < 4; i++)
            {
                Point[] points = new Point[AzimuthResolution];
                for (int k = 0; k < contours[i].Length; k++)
                {
                    double distance = contours[i][k];
                    if (contours[i][k] > AdjustableDistance)
                    {
                        distance = 0;
                    }
                    points[k] = Tool.Conversion.ConvertPolarToCartesian(distance, Math.PI * ((225d - ((StepSize) * k)) / 180));
                }
                string path = Drawpolygons2(points);
                // FillColor is set on the calling thread before the dispatcher call that draws
                // path i.
                FillColor = COLOR[i];

                // Invoke is synchronous, so the lambda sees this iteration's i even though the for
                // variable is shared. The old path's Visibility is copied onto its replacement, so
                // a hidden region stays hidden after the redraw; if RegionPath[i] is not on the
                // canvas, the new path keeps what DrawPath and Truncation gave it.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    int index = canvas.Children.IndexOf(RegionPath[i]);
                    Path oldPath = null;
                    if (index != -1)
                    {
                        oldPath = (Path)canvas.Children[index];
                    }
                    canvas.Children.Remove(RegionPath[i]);
                    RegionPath[i] = DrawPath(path);
                    RegionPath[i] = Truncation(RegionPath[i]);
                    if (oldPath != null)
                    {
                        RegionPath[i].Visibility = oldPath.Visibility;
                    }
                    canvas.Children.Add(RegionPath[i]);
                }));
            }
            #endregion
        }
    }

}

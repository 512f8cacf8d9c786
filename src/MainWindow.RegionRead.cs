/*
 * Reads the lidar's protection regions over HID and draws them on the canvas, and it also checks
 * the write settings before a write starts. Each read builds a ten-byte request. Its address bytes
 * depend on RadarMode, Lidar.LidarType, SoftwareVersion and the one-based Bank. The request gets a
 * CRC, is sent, and the reply is cut down to a payload. ArrayToRegion turns the payload into
 * figures through BytesToFigures, pushes them onto Revocation, and passes polygon markup to
 * ShowRegion, which rebuilds the region's paths on the UI thread. The *Zone methods report success
 * as a bool, while the *Data methods return the payload, or null when a send returns null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Data.SQLite;
using Microsoft.Win32;
using IXRALIN.ViewModel;
using IXRALIN.ViewModel.Common;
using IXRALIN.Tool;
using IXRALIN.Model;
using IXRALIN.资源;
using MessageBox = IXRALIN.资源.MessageBox;

namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 设置MCU
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            // While the login menu item's header is still the Login resource object, the click
            // only starts Login, and nothing is checked or written.
            if (LoginMenuItem.Header == FindResource("Login")) { Login(); return; }

            // All six boxes must hold integers; the && chain stops at the first text that fails to
            // parse, so later boxes are not parsed.
            if (!(int.TryParse(TextBox1.Text, out var i1) && int.TryParse(TextBox2.Text, out var i2) && int.TryParse(TextBox3.Text, out var i3) && int.TryParse(TextBox4.Text, out var i4) && int.TryParse(TextBox5.Text, out var i5) && int.TryParse(TextBox6.Text, out var i6)))
            {
                MessageBox.Show((string)FindResource("TheDistanceSettingOrdistanceRatioCannotBeNull"));
                return;
            }
            // Boxes 1, 2 and 5 must lie in 0..200 inclusive, so 200 passes while 201 and -1 are
            // rejected.
            if (int.Parse(TextBox1.Text) < 0 || int.Parse(TextBox2.Text) < 0 || int.Parse(TextBox1.Text) > 200 || int.Parse(TextBox2.Text) > 200 || int.Parse(TextBox5.Text) < 0 || int.Parse(TextBox5.Text) > 200)
            {
                MessageBox.Show((string)FindResource("TheRatioCannotBelessThan0"));
                return;
            }
            // Boxes 3, 4 and 6 must lie in -32767..32767, so -32768 is rejected even though it
            // fits a signed 16-bit value.
            if (int.Parse(TextBox3.Text) < -32767 || int.Parse(TextBox4.Text) < -32767 || int.Parse(TextBox3.Text) > 32767 || int.Parse(TextBox4.Text) > 32767 || int.Parse(TextBox6.Text) < -32767 || int.Parse(TextBox6.Text) > 32767)
            {
                MessageBox.Show((string)FindResource("TheRangOfDistanceSettingIs-32767To32767"));
                return;
            }
            bool hasData = false;
            // Region 1 is serialized the same way it will be sent. It counts as non-empty as soon
            // as any byte is non-zero, so only an all-zero array blocks the write.
            var region1Bytes = GetByteArray(DataToArrayList(DrawRegion.Region1), DrawRegion.Region1);
            for (int j = 0; j < region1Bytes.Length; j++)
            {
                if (region1Bytes[j] != 0)
                {
                    hasData = true;
                    break;
                }
            }
            if (!hasData)
            {
                资源.MessageBox.Warning((string)FindResource("TheDangerousAreaCannotBeEmpty"));
                return;
            }

            // Index 0 of Type writes through Write. Any other index first disables both buttons,
            // then writes three regions for AGV and BasicsMIMO or two regions for every other
            // type.
            if (Type.SelectedIndex == 0) { Write(); }
            else
            {
                MainVM.Button2IsEnable = false;
                MainVM.Button3IsEnable = false;
                if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO) { PortWriteThreeRegions(); }
                else { PortWriteTwoRegions(); }
            }
        }
        /// <summary>
        /// 读取内存区 2的区域
        /// </summary>
        public byte[] ReadMemoryRegion2Data()
        {
            // Each frame is F4, 01, the MCU id, 03, a big-endian start address, a big-endian count
            // and two zero bytes. CRC.CRC16 always runs after every address patch, so changes to
            // bytes 4 and 5 are covered.
            byte[] cmd;
            if (RadarMode == 1)
            {
                // 0x7530 is 30000, the region 2 start that ReadRegion2Zone uses for RadarMode 1;
                // the count bytes 0x02, 0x1C give 540.
                cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X75, 0X30, 0X02, 0X1C, 0X00, 0X00 };
                CRC.CRC16(ref cmd);
                byte[] bytes = HID.Instance.Send(cmd);
                if (bytes == null) { return null; }
                // The second request starts at 0x774C, which is 30540, exactly 540 past the first,
                // so the two replies cover consecutive ranges.
                byte[] cmd1 = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X77, 0X4C, 0X02, 0X1C, 0X00, 0X00 };
                CRC.CRC16(ref cmd1);
                byte[] bytes1 = HID.Instance.Send(cmd1);
                if (bytes1 == null) { return null; }
                byte[] combined = new byte[DoubleAzimuthResolution];
                // Each reply loses six leading bytes and two trailing bytes, and the second
                // payload is placed right after the first. If both together exceed
                // DoubleAzimuthResolution, Array.Copy throws.
                Array.Copy(bytes, 6, combined, 0, (bytes.Length - 8));
                Array.Copy(bytes1, 6, combined, bytes.Length - 8, bytes1.Length - 8);
                // This branch returns the combined bytes without calling ArrayToRegion, unlike the
                // single-request branch below it.
                return combined;
            }
            else { cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X30, 0X00, 0X02, 0X1C, 0X00, 0X00 }; }

            // The fallback start 0x3000 is 12288, while AGV and BasicsMIMO read from 0xEC7C
            // instead.
            if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
            {
                cmd[4] = 0XEC;
                cmd[5] = 0X7C;
            }
            // FunctionalSafety from version 6.4.1 takes the address from Region2RegisterAddress at
            // Bank - 1, so Bank must be at least 1; Bank 2, for example, uses the second entry.
            if (Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.4.1")) >= 0)
            {
                // The address is split big-endian, so a value of 0x3000 gives byte 4 = 0x30 and
                // byte 5 = 0x00.
                cmd[4] = (byte)(Region2RegisterAddress[Bank - 1] >> 8);
                cmd[5] = (byte)Region2RegisterAddress[Bank - 1];
            }
            if (Lidar.LidarType == ProductTypeEnum.IXRALIN_SF_V2)
            {
                // SetControlRegionNum is called with the current Bank before the request is sent,
                // so it precedes the read on the link.
                SetControlRegionNum(Bank);
                cmd[4] = 0XA4;
                cmd[5] = 0X75;
            }
            CRC.CRC16(ref cmd);
            byte[] reply = HID.Instance.Send(cmd);
            if (reply == null) { return null; }
            byte[] payload = new byte[DoubleAzimuthResolution];
            // A 1088-byte reply yields bytes 6..1085, which is 1080 bytes, copied into an array of
            // DoubleAzimuthResolution length; a longer payload makes Array.Copy throw.
            Array.Copy(reply, 6, payload, 0, (reply.Length - 8));
            ArrayToRegion(payload, DrawRegion.Region2);
            return payload;
        }
        /// <summary>
        /// 读取 区域1
        /// </summary>
        public bool ReadRegion1Zone()
        {
            // Clearing both histories here means a read that begins with region 1 starts a fresh
            // history, and the region 1 entry that ArrayToRegion adds becomes the first.
            // ReadRegion2Zone and ReadRegion3Zone do not clear, so their entries stack on top when
            // they run after this method.
            Revocation.Clear();
            ReverseRevocation.Clear();
            // 13056 is 0x3300 and 32000 is 0x7D00. The count bytes come from AzimuthResolution,
            // not from the fixed 0x021C used by the memory reads.
            int startAddress = 13056;
            if (RadarMode == 1) { startAddress = 32000; }
            byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, (byte)(startAddress >> 8), (byte)startAddress, (byte)(AzimuthResolution >> 8), (byte)AzimuthResolution, 0X00, 0X00 };

            // AGV, BasicsMIMO and FunctionalSafety from 6.4.1 use the bank's own address, which
            // replaces the mode-based start.
            if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO || (Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.4.1")) >= 0))
            {
                cmd[4] = (byte)(Region1RegisterAddress[Bank - 1] >> 8);
                cmd[5] = (byte)Region1RegisterAddress[Bank - 1];
            }
            if (Lidar.LidarType == ProductTypeEnum.IXRALIN_SF_V2)
            {
                SetControlRegionNum(Bank);
                cmd[4] = 0XA0;
                cmd[5] = 0X29;

            }
            CRC.CRC16(ref cmd);
            byte[] bytes = HID.Instance.Send(cmd);
            // A null reply ends the read with false and leaves the drawn region and the cleared
            // history as they are.
            if (bytes == null) { return false; }
            byte[] payload = new byte[DoubleAzimuthResolution];
            Array.Copy(bytes, 6, payload, 0, (bytes.Length - 8));
            ArrayToRegion(payload, DrawRegion.Region1);
            return true;
        }
        /// <summary>
        /// 读取 区域2
        /// </summary>
        public bool ReadRegion2Zone()
        {
            // 12288 is 0x3000 and 30000 is 0x7530, the same starts that the region 2 memory reads
            // use.
            int startAddress = 12288;
            if (RadarMode == 1) { startAddress = 30000; }
            byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, (byte)(startAddress >> 8), (byte)startAddress, (byte)(AzimuthResolution >> 8), (byte)AzimuthResolution, 0X00, 0X00 };

            if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO || (Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.4.1")) >= 0))
            {
                cmd[4] = (byte)(Region2RegisterAddress[Bank - 1] >> 8);
                cmd[5] = (byte)Region2RegisterAddress[Bank - 1];
            }
            if (Lidar.LidarType == ProductTypeEnum.IXRALIN_SF_V2)
            {
                SetControlRegionNum(Bank);
                cmd[4] = 0XA4;
                cmd[5] = 0X75;

            }
            CRC.CRC16(ref cmd);
            byte[] bytes = HID.Instance.Send(cmd);
            if (bytes == null) { return false; }
            byte[] payload = new byte[DoubleAzimuthResolution];
            Array.Copy(bytes, 6, payload, 0, (bytes.Length - 8));
            ArrayToRegion(payload, DrawRegion.Region2);
            return true;
        }
        /// <summary>
        /// 读取区域 3
        /// </summary>
        public bool ReadRegion3Zone()
        {
            // The 0x3300 start in the literal is always replaced by Region3RegisterAddress at Bank
            // - 1; this read has no RadarMode or type branch.
            byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X33, 0X00, 0X02, 0X1C, 0X00, 0X00 };
            cmd[4] = (byte)(Region3RegisterAddress[Bank - 1] >> 8);
            cmd[5] = (byte)Region3RegisterAddress[Bank - 1];
            CRC.CRC16(ref cmd);
            byte[] bytes = HID.Instance.Send(cmd);
            if (bytes == null) { return false; }
            byte[] payload = new byte[DoubleAzimuthResolution];
            Array.Copy(bytes, 6, payload, 0, (bytes.Length - 8));
            ArrayToRegion(payload, DrawRegion.Region3);
            return true;
        }
        /// <summary>
        /// 读取内存区域1
        /// </summary>
        public bool ReadMemoryRegion1Zone()
        {

            // In RadarMode 1, region 1 is fetched in two requests, at 0x7D00 (32000) and 0x7F1C
            // (32540). The second starts 540 past the first, matching the 0x021C count.
            if (RadarMode == 1)
            {
                byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X7D, 0X00, 0X02, 0X1C, 0X00, 0X00 };
                CRC.CRC16(ref cmd);
                byte[] bytes = HID.Instance.Send(cmd);
                if (bytes == null) { return false; }
                byte[] cmd1 = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X7F, 0X1C, 0X02, 0X1C, 0X00, 0X00 };
                CRC.CRC16(ref cmd1);
                byte[] bytes1 = HID.Instance.Send(cmd1);
                if (bytes1 == null) { return false; }
                byte[] combined = new byte[DoubleAzimuthResolution];
                Array.Copy(bytes, 6, combined, 0, (bytes.Length - 8));
                // The second payload starts where the first ends, at bytes.Length - 8. Drawing
                // happens only after both replies arrive, so a null second reply returns false
                // with nothing drawn.
                Array.Copy(bytes1, 6, combined, bytes.Length - 8, bytes1.Length - 8);
                ArrayToRegion(combined, DrawRegion.Region1);
            }
            else
            {
                byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X33, 0X00, 0X02, 0X1C, 0X00, 0X00 };
                // Outside RadarMode 1, AGV and BasicsMIMO read from 0xEA60 and IXRALIN_SF_V2 from
                // 0xA029; all other types keep 0x3300. The address never depends on Bank here.
                if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
                {
                    cmd[4] = 0XEA;
                    cmd[5] = 0X60;
                }
                if (Lidar.LidarType == ProductTypeEnum.IXRALIN_SF_V2)
                {
                    SetControlRegionNum(Bank);
                    cmd[4] = 0XA0;
                    cmd[5] = 0X29;
                }
                CRC.CRC16(ref cmd);
                byte[] bytes = HID.Instance.Send(cmd);
                if (bytes == null) { return false; }
                byte[] payload = new byte[DoubleAzimuthResolution];
                Array.Copy(bytes, 6, payload, 0, (bytes.Length - 8));
                ArrayToRegion(payload, DrawRegion.Region1);
            }
            return true;
        }
        /// <summary>
        /// 读取内存区域2
        /// </summary>
        public bool ReadMemoryRegion2Zone()
        {

            // This uses the same two-request layout as region 1, starting at 0x7530 (30000) and
            // 0x774C (30540).
            if (RadarMode == 1)
            {
                byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X75, 0X30, 0X02, 0X1C, 0X00, 0X00 };
                CRC.CRC16(ref cmd);
                byte[] bytes = HID.Instance.Send(cmd);
                if (bytes == null) { return false; }
                byte[] cmd1 = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X77, 0X4C, 0X02, 0X1C, 0X00, 0X00 };
                CRC.CRC16(ref cmd1);
                byte[] bytes1 = HID.Instance.Send(cmd1);
                if (bytes1 == null) { return false; }
                byte[] combined = new byte[DoubleAzimuthResolution];
                Array.Copy(bytes, 6, combined, 0, (bytes.Length - 8));
                Array.Copy(bytes1, 6, combined, bytes.Length - 8, bytes1.Length - 8);
                ArrayToRegion(combined, DrawRegion.Region2);
            }
            else
            {
                // Unlike the other memory reads, this frame takes its count from AzimuthResolution
                // rather than the fixed 540.
                byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X30, 0X00, (byte)(AzimuthResolution >> 8), (byte)AzimuthResolution, 0X00, 0X00 };
                if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
                {
                    cmd[4] = 0XEC;
                    cmd[5] = 0X7C;
                }
                if (Lidar.LidarType == ProductTypeEnum.IXRALIN_SF_V2)
                {
                    SetControlRegionNum(Bank);
                    cmd[4] = 0XA4;
                    cmd[5] = 0X75;
                }
                CRC.CRC16(ref cmd);
                byte[] bytes = HID.Instance.Send(cmd);
                if (bytes == null) { return false; }
                byte[] payload = new byte[DoubleAzimuthResolution];
                Array.Copy(bytes, 6, payload, 0, (bytes.Length - 8));
                ArrayToRegion(payload, DrawRegion.Region2);
            }
            return true;
        }
        /// <summary>
        /// 读取内存区域3
        /// </summary>
        public bool ReadMemoryRegion3Zone()
        {
            // Region 3 always reads from 0xEE98 whatever the type, mode or bank, because the
            // 0x3300 in the literal is overwritten.
            byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X33, 0X00, 0X02, 0X1C, 0X00, 0X00 };
            cmd[4] = 0XEE;
            cmd[5] = 0X98;
            CRC.CRC16(ref cmd);
            byte[] bytes = HID.Instance.Send(cmd);
            if (bytes == null) { return false; }
            byte[] payload = new byte[DoubleAzimuthResolution];
            Array.Copy(bytes, 6, payload, 0, (bytes.Length - 8));
            ArrayToRegion(payload, DrawRegion.Region3);
            return true;
        }
        /// <summary>
        /// 读取内存区域1的数据
        /// </summary>
        private byte[] ReadMemoryRegion1Data()
        {

            // Mirrors ReadMemoryRegion1Zone but returns the payload. The RadarMode 1 branch
            // returns it without drawing, while the other branch also draws it as region 1.
            if (RadarMode == 1)
            {
                byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X7D, 0X00, 0X02, 0X1C, 0X00, 0X00 };
                CRC.CRC16(ref cmd);
                byte[] bytes = HID.Instance.Send(cmd);
                if (bytes == null) { return null; }
                byte[] cmd1 = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X7F, 0X1C, 0X02, 0X1C, 0X00, 0X00 };
                CRC.CRC16(ref cmd1);
                byte[] bytes1 = HID.Instance.Send(cmd1);
                if (bytes1 == null) { return null; }
                byte[] combined = new byte[DoubleAzimuthResolution];
                Array.Copy(bytes, 6, combined, 0, (bytes.Length - 8));
                Array.Copy(bytes1, 6, combined, bytes.Length - 8, bytes1.Length - 8);
                return combined;
            }
            else
            {
                byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X33, 0X00, 0X02, 0X1C, 0X00, 0X00 };
                if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
                {
                    cmd[4] = 0XEA;
                    cmd[5] = 0X60;
                }
                // FunctionalSafety from 6.4.1 uses the bank's region 1 address here, a case that
                // ReadMemoryRegion1Zone does not have.
                if (Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.4.1")) >= 0)
                {
                    cmd[4] = (byte)(Region1RegisterAddress[Bank - 1] >> 8);
                    cmd[5] = (byte)Region1RegisterAddress[Bank - 1];
                }
                if (Lidar.LidarType == ProductTypeEnum.IXRALIN_SF_V2)
                {
                    SetControlRegionNum(Bank);
                    cmd[4] = 0XA0;
                    cmd[5] = 0X29;

                }
                CRC.CRC16(ref cmd);
                byte[] bytes = HID.Instance.Send(cmd);
                if (bytes == null) { return null; }
                byte[] payload = new byte[DoubleAzimuthResolution];
                Array.Copy(bytes, 6, payload, 0, (bytes.Length - 8));
                ArrayToRegion(payload, DrawRegion.Region1);
                return payload;
            }
        }
        /// <summary>
        /// 读取内存区域3的数据
        /// </summary>
        private byte[] ReadMemoryRegion3Data()
        {
            byte[] cmd = new byte[] { 0XF4, 0X01, CommunicationMCUID, 0X03, 0X30, 0X00, 0X02, 0X1C, 0X00, 0X00 };
            cmd[4] = 0XEE;
            cmd[5] = 0X98;
            CRC.CRC16(ref cmd);
            byte[] bytes = HID.Instance.Send(cmd);
            if (bytes == null) { return null; }
            byte[] payload = new byte[DoubleAzimuthResolution];
            // Exactly DoubleAzimuthResolution bytes are copied from offset 6, so the reply must
            // hold at least 6 + DoubleAzimuthResolution bytes or Array.Copy throws; any bytes
            // beyond that are ignored.
            Array.Copy(bytes, 6, payload, 0, DoubleAzimuthResolution);
            ArrayToRegion(payload, DrawRegion.Region3);
            return payload;
        }

        /// <summary>
        /// 显示区域
        /// </summary>
        /// <param name="region"></param>
        /// <param name="markup"></param>
        private void ShowRegion(int region, string markup)
        {
            // Invoke runs the rebuild synchronously on the UI thread, so a caller on a worker
            // thread waits until the canvas has been updated.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Removing the old paths first keeps only one pair of paths per region on the
                // canvas.
                canvas.Children.Remove(RegionPath[region]);
                canvas.Children.Remove(OutOfAreaRegionPath[region]);
                RegionPath[region] = DrawPath(markup);
                // The intersection is taken from the new path before its Data is replaced below.
                // The part inside AreaDistancePath becomes a half-transparent steel-blue overlay.
                OutOfAreaRegionPath[region].Data = new CombinedGeometry(GeometryCombineMode.Intersect, RegionPath[region].Data, AreaDistancePath.Data);
                OutOfAreaRegionPath[region].Fill = Brushes.SteelBlue;
                OutOfAreaRegionPath[region].Opacity = 0.5;
                canvas.Children.Add(OutOfAreaRegionPath[region]);
                // The region path keeps only the part outside AreaDistancePath. It is added after
                // the overlay, so it is drawn above it.
                RegionPath[region].Data = new CombinedGeometry(GeometryCombineMode.Exclude, RegionPath[region].Data, AreaDistancePath.Data);
                canvas.Children.Add(RegionPath[region]);
            });
        }

        /// <summary>
        /// 转换为区域
        /// </summary>
        private void ArrayToRegion(byte[] bytes, DrawRegion region)
        {
            LightUndoRedoIcons();
            // points receives the uncapped Cartesian positions used for the polygon, while the
            // returned figures hold the capped polar data stored in Revocation.
            var figures = BytesToFigures(bytes, out Point[] points);
            Revocation.Add(new FigureAndColor(region, figures));
            // The colour is looked up by the region enum's numeric value and is set before
            // ShowRegion draws the path.
            FillColor = COLOR[(int)region];
            ShowRegion((int)region, Drawpolygons2(points));
        }

        /// <summary>
        /// 读取 危险区域和警告区域
        /// </summary>
        public bool ReadDangerZoneAndWarningZone()
        {
            if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
            {
                // The non-short-circuit & runs every read even after one fails, and the result is
                // true only if all succeed. Region 1 runs first, so its history clear comes before
                // the other entries.
                return ReadRegion1Zone() & ReadRegion2Zone() & ReadRegion3Zone();
            }
            else
            {
                // For the listed types, a Bank outside 1 and 2 is reset to bank 1, with the active
                // group set to its zero-based index 0, before the reads index the address tables
                // with Bank - 1.
                if (Bank != 1 && Bank != 2)
                {
                    if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO || (Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.4.1")) >= 0) || Lidar.LidarType == ProductTypeEnum.IXRALIN_SF_V2)
                    {
                        Bank = 1;
                        MainVM.TheCurrentlyActiveAreaGroup = 0;
                        SwitchArea(1);
                        MessageBox.Show((string)FindResource("Currently"));
                    }
                }
                return ReadRegion1Zone() & ReadRegion2Zone();
            }
        }
        /// <summary>
        /// 读取区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            if (Type.SelectedIndex == 0)
            {
                // Up to three attempts are made. The first full success shows ReadOK and stops; if
                // all three fail, the click ends with no message.
                for (int i = 0; i < 3; i++)
                {
                    if (ReadDangerZoneAndWarningZone())
                    {
                        MessageBox.Success((string)FindResource("ReadOK"));
                        return;
                    }
                }
            }
            else
            {
                // A closed connection ends the click before the buttons are disabled.
                if (!ICommunication.IsOpen()) { return; }
                MainVM.Button2IsEnable = false;
                MainVM.Button3IsEnable = false;
                // The start address follows the type: the bank's region 1 address for AGV and
                // BasicsMIMO, 32000 for FunctionalSafety from 7.0.0, and 13056 otherwise. These
                // are the same two starts that ReadRegion1Zone picks by RadarMode.
                if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO) { ReadRegionAt(Region1RegisterAddress[Bank - 1], DrawRegion.Region1, false); }
                else if (Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("7.0.0")) >= 0) { ReadRegionAt(32000, DrawRegion.Region1, false); }
                else { ReadRegionAt(13056, DrawRegion.Region1, false); }
            }
        }
        /// <summary>
        /// 转成区域点
        /// </summary>
        private List<GraphicsAndOperations> BytesToFigures(byte[] bytes, out Point[] points)
        {
            double[] distance = new double[AzimuthResolution];
            // Each distance is a big-endian byte pair, so 0x01, 0xF4 gives 500.
            for (int i = 0; i < DoubleAzimuthResolution; i += 2) { distance[i / 2] = ((bytes[i] << 8) | bytes[i + 1]); }
            points = new Point[AzimuthResolution];
            List<PolarCoordinates> polarCoordinates = new List<PolarCoordinates>();
            var graphics = new GraphicsAndOperations();
            for (int i = 0; i < distance.Length; i++)
            {
                // The raw value is divided by 1000 and multiplied by 25, so 500 becomes 12.5. Only
                // values greater than AdjustableDistance are capped, and only in the polar list.
                var clampedDistance = distance[i] / 1000 * 25;
                if (distance[i] / 1000 * 25 > AdjustableDistance) { clampedDistance = AdjustableDistance; }
                // The angle starts at 225 degrees and drops by StepSize per sample before
                // conversion to radians. With a StepSize of 0.5, sample 90 lies at 180 degrees,
                // which is pi.
                polarCoordinates.Add(new PolarCoordinates(clampedDistance, Math.PI * ((225 - StepSize * i) / 180)));
                // The same GraphicsAndOperations object gets the same list on every pass, so the
                // result is a single figure holding all samples.
                graphics.Operation = true;
                graphics.PolarCoordinatesList = polarCoordinates;
                // The Cartesian point uses the scaled but uncapped distance, so the drawn polygon
                // can reach beyond AdjustableDistance.
                points[i] = Conversion.ConvertPolarToCartesian(distance[i] / 1000 * 25, Math.PI * ((225 - (StepSize * i)) / 180));
            }
            List<GraphicsAndOperations> graphicsAndOperations = new List<GraphicsAndOperations>();
            graphicsAndOperations.Add(graphics);
            return graphicsAndOperations;
        }
    }
}

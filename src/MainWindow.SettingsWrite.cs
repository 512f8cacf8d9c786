/*
 * Sends the lidar settings form to the device, loads it back into the view model, and handles a
 * few canvas and window events. The WriteSet click handler validates input with SetWriteValidation
 * and checks login. It then picks one of two paths by Type.SelectedIndex. The HID path builds a
 * Modbus-style frame (function 0x10 from register 0x3D01) in WriteSet() and checks it against
 * ReadSetByteData(). The other path writes the 44 bytes from SetSerialization() through
 * ICommunication and reads them back. Once the read-back matches, a flag word for register 0x3F02
 * is written on supported lidar types. The register layout depends on Model.Lidar.LidarType and
 * SoftwareVersion, and SetDeserialization reads that layout from an int array into MainVM.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using IXRALIN.资源;
using IXRALIN.ViewModel.Common;


namespace IXRALIN
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds the settings frame, sends it over HID and returns only its payload (Length*2
        /// bytes). It returns null when HID.Instance.Send gives no reply. The reply's content is
        /// not examined here; the click handler compares the returned payload with ReadSetByteData
        /// to confirm the write.
        /// </summary>
        public byte[] WriteSet()
        {
            // Length is the number of 16-bit registers written. The three checks below run in
            // order and each later match overwrites the earlier one. FunctionalSafety at 7.0.0
            // passes all three and ends at 32, not 25.
            int Length = 21;
            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("7.0.0")) >= 0)
            {
                Length = 25;
            }

            if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.3.2")) >= 0) ||
                ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.Basics && SoftwareVersion.CompareTo(new Version("3.9.11")) >= 0)
                || (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV && SoftwareVersion.CompareTo(new Version("5.2.11")) >= 0)))
            {
                Length = 26;
            }
            if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.3.28")) >= 0) ||
                     (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.Basics && SoftwareVersion.CompareTo(new Version("3.7.1")) >= 0)
                     || ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO) && SoftwareVersion.CompareTo(new Version("5.1.7")) >= 0))
            {
                Length = 32;
            }
            // Ten header bytes and two trailing bytes surround the payload. With Length 32 the
            // frame is 76 bytes and the payload fills indexes 10 to 73.
            byte[] Write_data = new byte[Length * 2 + 12];

            Write_data[0] = 0xF4;
            Write_data[1] = 0x01;
            Write_data[2] = CommunicationMCUID;
            Write_data[3] = 0x10;//Modbus功能码
            // Bytes 4–5 give the start register 0x3D01, bytes 6–7 the register count and bytes 8–9
            // the byte count, all big-endian. The counts fit in the low byte because Length is at
            // most 32.
            Write_data[4] = 0x3D;
            Write_data[5] = 0x01;
            Write_data[6] = 0x00;
            Write_data[7] = (byte)(Length);
            Write_data[8] = 0x00;
            Write_data[9] = (byte)(Length * 2);

            // From here each value is stored high byte first in one register. Payload register n
            // sits at frame bytes 10+2n and 11+2n, so ProductType is register 0.
            Write_data[10] = (byte)(MainVM.ProductType >> 8);
            Write_data[11] = (byte)(MainVM.ProductType);
            Write_data[12] = (byte)(MainVM.ResponseTime >> 8);
            Write_data[13] = (byte)(MainVM.ResponseTime);
            Write_data[14] = (byte)(MainVM.RecoveryTime >> 8);
            Write_data[15] = (byte)(MainVM.RecoveryTime);

            int OSSD = OSSDMappedToRegister(MainVM.OSSD1);
            Write_data[16] = (byte)(OSSD >> 8);
            Write_data[17] = (byte)(OSSD);

            Write_data[18] = (byte)(MainVM.CascadeInput >> 8);
            Write_data[19] = (byte)(MainVM.CascadeInput);

            // ApplicationType is sent one higher; SetDeserialization subtracts 1 when reading it
            // back.
            Write_data[20] = (byte)((MainVM.ApplicationType + 1) >> 8);
            Write_data[21] = (byte)(MainVM.ApplicationType + 1);
            Write_data[22] = (byte)(MainVM.Aux1 >> 8);
            Write_data[23] = (byte)(MainVM.Aux1);
            // The click handler runs SetWriteValidation before this, which holds these values
            // within 0–65535 so two bytes carry them without loss.
            Write_data[24] = (byte)(Convert.ToInt32(MainVM.ObjectSizeLimit1) >> 8);
            Write_data[25] = (byte)(Convert.ToInt32(MainVM.ObjectSizeLimit1));

            Write_data[26] = (byte)(Convert.ToInt32(MainVM.ObjectSizeLimit2) >> 8);
            Write_data[27] = (byte)(Convert.ToInt32(MainVM.ObjectSizeLimit2));
            Write_data[28] = (byte)(Convert.ToInt32(MainVM.DetectionOfBlindZoneDistanceLimits) >> 8);
            Write_data[29] = (byte)(Convert.ToInt32(MainVM.DetectionOfBlindZoneDistanceLimits));
            // Register 10 is always written as zero.
            Write_data[30] = 0x00;
            Write_data[31] = 0x00;
            // Angles can be negative down to -45. For example, -45 is stored as 0xFF 0xD3, its
            // 16-bit two's complement.
            Write_data[32] = (byte)(Convert.ToInt32(MainVM.InitialAngle) >> 8);
            Write_data[33] = (byte)(Convert.ToInt32(MainVM.InitialAngle));
            Write_data[34] = (byte)(Convert.ToInt32(MainVM.TerminationAngle) >> 8);
            Write_data[35] = (byte)(Convert.ToInt32(MainVM.TerminationAngle));
            // PointResolution is sent in tenths: "0.5" becomes 5, giving 0x00 0x05. The int cast
            // drops any further fraction.
            Write_data[36] = (byte)((int)(Convert.ToDouble(MainVM.PointResolution) * 10) >> 8);
            Write_data[37] = (byte)((int)(Convert.ToDouble(MainVM.PointResolution) * 10));
            Write_data[38] = (byte)(MainVM.ApplicationAlgorithmType >> 8);
            Write_data[39] = (byte)(MainVM.ApplicationAlgorithmType);
            Write_data[40] = (byte)(MainVM.TheNumberOfPointsOnTheObject >> 8);
            Write_data[41] = (byte)(MainVM.TheNumberOfPointsOnTheObject);

            // AGV and BasicsMIMO have no self-diagnosis mode or second OSSD, so their temperature
            // bytes sit two places earlier at 44–47. Bytes 42–43 and 48–49 stay zero for them.
            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO)
            {
                //不具备自诊断模式
                Write_data[44] = (byte)(MainVM.LowTempertureIndictorParameterText);

                Write_data[45] = (byte)(MainVM.LowTempertureAlarmParameterText);

                Write_data[46] = (byte)(MainVM.HighTempertureIndictorParameterText);

                Write_data[47] = (byte)(MainVM.HighTempertureAlarmParameterText);
                // Each output binding takes one nibble, so register 20 becomes Output4<<12 |
                // Output3<<8 | Output2<<4 | Output1. SetDeserialization unpacks this from
                // ints[21]. A binding above 15 would spill into the neighbouring nibble.
                Write_data[50] = (byte)(MainVM.Output3Binding | (MainVM.Output4Binding << 4));

                Write_data[51] = (byte)(MainVM.Output1Binding | (MainVM.Output2Binding << 4));


                // Bytes 52–53 exist only when Length is 32, which for AGV and BasicsMIMO needs the
                // same 5.1.7 bound checked here.
                if (SoftwareVersion.CompareTo(new Version("5.1.7")) >= 0)
                {
                    Write_data[52] = (byte)(MainVM.RangeSelfDiagnosisSelectedIndex >> 8);
                    Write_data[53] = (byte)(MainVM.RangeSelfDiagnosisSelectedIndex);
                }

            }
            else
            {
                // Only the low byte of register 16 carries the self-diagnosis mode; byte 42 stays
                // zero.
                Write_data[43] = (byte)(MainVM.OutputSelfDiagnosisMode);
                int OSSD2 = OSSDMappedToRegister(MainVM.OSSD2);
                Write_data[44] = (byte)(OSSD2 >> 8);
                Write_data[45] = (byte)(OSSD2);
                // Each temperature value takes a single byte, so a negative alarm such as -10 is
                // stored as 0xF6. SetDeserialization reads it back through an sbyte cast.
                Write_data[46] = (byte)(MainVM.LowTempertureIndictorParameterText);

                Write_data[47] = (byte)(MainVM.LowTempertureAlarmParameterText);

                Write_data[48] = (byte)(MainVM.HighTempertureIndictorParameterText);

                Write_data[49] = (byte)(MainVM.HighTempertureAlarmParameterText);
                Write_data[50] = (byte)(MainVM.RangeSelfDiagnosisSelectedIndex >> 8);
                Write_data[51] = (byte)(MainVM.RangeSelfDiagnosisSelectedIndex);
            }
            // Radar mode lands in the low byte of register 21, the register where AGV types keep
            // the range self-diagnosis index.
            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("7.0.0")) >= 0)
            {
                Write_data[53] = (byte)(MainVM.RadarModeSelectdeIndex);
            }

            // Bytes 54–55 (register 22) exist here because the same condition raised Length to at
            // least 26 above.
            if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety) && SoftwareVersion.CompareTo(new Version("6.3.2")) >= 0)
            {
                ///OBJ点数限制
                Write_data[54] = (byte)(MainVM.ObjectDetectionPointLimit >> 8);
                Write_data[55] = (byte)(MainVM.ObjectDetectionPointLimit);
            }
            // From 6.4.1, register 17 no longer carries OSSD2: its high byte is cleared and its
            // low byte takes the input configuration. This must come after the else branch, whose
            // OSSD2 bytes it overwrites.
            if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety) && SoftwareVersion.CompareTo(new Version("6.4.1")) >= 0)
            {
                Write_data[44] = 0;
                ///IN输入功能配置
                Write_data[45] = (byte)(MainVM.InputFunctionConfiguration);
            }
            // Both point limits share byte 55, In in the low nibble and Out in the high nibble,
            // while byte 54 stays zero.
            if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.Basics && SoftwareVersion.CompareTo(new Version("3.9.11")) >= 0)
               || (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV && SoftwareVersion.CompareTo(new Version("5.2.11")) >= 0))
            {
                ///OBJ点数限制
                Write_data[55] = (byte)(MainVM.OutObjectDetectionPointLimit << 4 | MainVM.InObjectDetectionPointLimit);
            }
            //CRC校验 
            ViewModel.Common.CRC.CRC16(ref Write_data);


            // 发送数据message ，并接收返回的数据
            var recMsg = HID.Instance.Send(Write_data);
            // A null reply means the send failed, so nothing is returned and the caller's verify
            // loop spends a try.
            if (recMsg == null)
            {
                return null;
            }


            // Drops the 10 header bytes and the last two bytes, leaving exactly the Length*2
            // payload bytes built above.
            byte[] SetByteData = new byte[Write_data.Length - 12];

            Array.Copy(Write_data, 10, SetByteData, 0, Write_data.Length - 12);
            return SetByteData;
        }
        /// <summary>
        /// Requests the settings registers with function code 0x03 and returns the reply's data
        /// bytes, or null when HID gives no reply.
        /// </summary>
        public byte[] ReadSetByteData()
        {
            // Later checks overwrite earlier ones here too. FunctionalSafety 7.0.0 first gets 32
            // and then 33 from the 6.3.2 check, so the read count ends at 22 or 33.
            int Length = 22;

            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("7.0.0")) >= 0)
            {
                Length = 32;
            }


            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.3.2")) >= 0)
            {
                Length = 33;
            }
            if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new Version("6.3.28")) >= 0) ||
                (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.Basics && SoftwareVersion.CompareTo(new Version("3.7.1")) >= 0)
                || ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO) && SoftwareVersion.CompareTo(new Version("5.1.7")) >= 0))
            {
                Length = 33;
            }
            // The request starts at 0x3D00, one register before the block WriteSet writes, and
            // carries the count big-endian in bytes 6–7. The two trailing zero bytes are left for
            // CRC16.
            byte[] request = new byte[10] { 0xF4, 0x01, CommunicationMCUID, 0x03, 0x3D, 0x00, (byte)(Length >> 8), (byte)(Length), 0, 0 };
            ViewModel.Common.CRC.CRC16(ref request);


            var recMsg = HID.Instance.Send(request);
            if (recMsg == null)
            {
                return null;
            }
            // The first 8 reply bytes and the last 2 are dropped; the rest is returned as the data
            // block.
            byte[] SetByteData = new byte[recMsg.Length - 10];

            Array.Copy(recMsg, 8, SetByteData, 0, recMsg.Length - 10);
            return SetByteData;
        }
        /// <summary>
        /// Checks the user's entries in a fixed order and stops at the first failure, showing its
        /// localized message and returning false. Any exception from Convert, such as text that is
        /// not a number, lands in the catch and reports a format error instead. It returns true
        /// only after every check passes.
        /// </summary>
        private bool SetWriteValidation()
        {

            try
            {
                // The 0–65535 range matches the two bytes WriteSet gives this value.
                if (Convert.ToInt32(MainVM.TheNumberOfPointsOnTheObject) < 0 || Convert.ToInt32(MainVM.TheNumberOfPointsOnTheObject) > 65535)
                {
                    资源.MessageBox.Show((string)FindResource("ObjectCountRangesFrom0-65535"));
                    return false;
                }
                if (Convert.ToInt32(MainVM.NoEchoTotalRatio) < 0 || Convert.ToInt32(MainVM.NoEchoTotalRatio) > 100)
                {
                    资源.MessageBox.Show((string)FindResource("TheRangeOfProportionsIsForm0To100"));
                    return false;
                }
                if (Convert.ToInt32(MainVM.MultiRegionContinuousNoEchopoints) < 0 || Convert.ToInt32(MainVM.MultiRegionContinuousNoEchopoints) > 100)
                {
                    资源.MessageBox.Show((string)FindResource("TheScoreRangeIsFrom0To540"));
                    return false;
                }
                if (Convert.ToInt32(MainVM.LeftRightEdgeContinuousNoEchoPoints) < 0 || Convert.ToInt32(MainVM.LeftRightEdgeContinuousNoEchoPoints) > 100)
                {
                    资源.MessageBox.Show((string)FindResource("LeftRightEdgeContinuousNoEchoPoints"));
                    return false;
                }
                if (Convert.ToInt32(MainVM.ContinuousNochoPoints) < 0 || Convert.ToInt32(MainVM.ContinuousNochoPoints) > 100)
                {
                    资源.MessageBox.Show((string)FindResource("ContinuousNochoPoints"));
                    return false;
                }
                if (Convert.ToInt32(MainVM.ObjectSizeLimit1) < 0 || Convert.ToInt32(MainVM.ObjectSizeLimit1) > 65535)
                {
                    资源.MessageBox.Show((string)FindResource("TheObjectSizeLimitIs0-65535"));
                    return false;
                }
                if (Convert.ToInt32(MainVM.ObjectSizeLimit2) < 0 || Convert.ToInt32(MainVM.ObjectSizeLimit2) > 65535)
                {
                    资源.MessageBox.Show((string)FindResource("TheObjectSizeLimitIs0-65535"));
                    return false;
                }
                // Both angles must lie in -45 to 225, and the start may equal but not exceed the
                // end. For example, -45 to 225 passes, while 100 to 90 fails at the third check.
                if (Convert.ToInt32(MainVM.InitialAngle) < -45 || Convert.ToInt32(MainVM.InitialAngle) > 225)
                {
                    资源.MessageBox.Show((string)FindResource("TheAngleLimitIs-45-225"));
                    return false;
                }
                if (Convert.ToInt32(MainVM.TerminationAngle) < -45 || Convert.ToInt32(MainVM.TerminationAngle) > 225)
                {
                    资源.MessageBox.Show((string)FindResource("TheAngleLimitIs-45-225"));
                    return false;
                }
                if (Convert.ToInt32(MainVM.InitialAngle) > Convert.ToInt32(MainVM.TerminationAngle))
                {
                    资源.MessageBox.Show((string)FindResource("TheStartingAngleCannotBeGreaterThanTheEndingAngle"));
                    return false;
                }
                if (Convert.ToInt32(MainVM.DetectionOfBlindZoneDistanceLimits) < 0 || Convert.ToInt32(MainVM.DetectionOfBlindZoneDistanceLimits) > 65535)
                {
                    资源.MessageBox.Show((string)FindResource("TheDetectionBlindZoneDisTanceIsLimiteTo0--65535"));
                    return false;
                }

                // The two time fields are read from the text boxes, not the view model, and empty
                // text is rejected before parsing.
                if (RecoveryTime.Text == "" || ResponseTime.Text == "")
                {
                    资源.MessageBox.Show((string)FindResource("TheInputCannotBeEmpty"));
                    return false;
                }
                // These use WPF binding validation on the temperature controls, so any value their
                // bindings flagged blocks the write.
                if (Validation.GetHasError(LowTempertureAlarmParameter))
                {
                    资源.MessageBox.Show((string)FindResource("InvalidLowTemperatureAlarmValue"));
                    return false;
                }
                if (Validation.GetHasError(LowTempertureIndictorParameter))
                {
                    资源.MessageBox.Show((string)FindResource("InvalidLowTemperatureIndicatorValue"));
                    return false;
                }
                if (Validation.GetHasError(HighTempertureIndictorParameter))
                {
                    资源.MessageBox.Show((string)FindResource("InvalidHighTemperatureIndicatorValue"));
                    return false;
                }
                if (Validation.GetHasError(HighTempertureAlarmParameter))
                {
                    资源.MessageBox.Show((string)FindResource("InvalidHighTemperatureAlarmValue"));
                    return false;
                }


                // Text that int.TryParse rejects gets the same message as an out-of-range value.
                // The bounds 40 and 10000 themselves are accepted.
                if (int.TryParse(RecoveryTime.Text, out int recoveryMs))
                {
                    if (recoveryMs > 10000 || recoveryMs < 40)
                    {
                        资源.MessageBox.Show((string)FindResource("TheRecoveryTimerangesFrom40msTo10000ms"));
                        return false;
                    }


                }
                else
                {
                    资源.MessageBox.Show((string)FindResource("TheRecoveryTimerangesFrom40msTo10000ms"));
                    return false;

                }
                if (int.TryParse(ResponseTime.Text, out int responseMs))
                {
                    if (responseMs > 10000 || responseMs < 40)
                    {
                        资源.MessageBox.Show((string)FindResource("TheResponseTimeRangeIs40msTo10000ms"));
                        return false;
                    }


                }
                else
                {
                    资源.MessageBox.Show((string)FindResource("TheResponseTimeRangeIs40msTo10000ms"));
                    return false;

                }
                return true;
            }
            catch (Exception)
            {

                资源.MessageBox.Show((string)FindResource("TheFormatOfTheInputIsIncorrect"));
                return false;
            }

        }
        /// <summary>
        /// Builds the 22-register (44-byte) settings block for the ICommunication path. It follows
        /// the WriteSet payload layout with offsets 10 lower (buffer[34] matches Write_data[44]),
        /// but stops before radar mode, point limits and input configuration. AGV and BasicsMIMO
        /// always get the range self-diagnosis index at 42–43, with no version check.
        /// </summary>
        private byte[] SetSerialization()
        {
            byte[] buffer;

            buffer = new byte[44];
            buffer[0] = (byte)(MainVM.ProductType >> 8);
            buffer[1] = (byte)MainVM.ProductType;
            buffer[2] = (byte)(MainVM.ResponseTime >> 8);
            buffer[3] = (byte)MainVM.ResponseTime;
            buffer[4] = (byte)(MainVM.RecoveryTime >> 8);
            buffer[5] = (byte)MainVM.RecoveryTime;
            int OSSD = OSSDMappedToRegister(MainVM.OSSD1);
            buffer[6] = (byte)(OSSD >> 8);
            buffer[7] = (byte)OSSD;
            buffer[8] = (byte)(MainVM.CascadeInput >> 8);
            buffer[9] = (byte)MainVM.CascadeInput;
            buffer[10] = (byte)((MainVM.ApplicationType + 1) >> 8);
            buffer[11] = (byte)(MainVM.ApplicationType + 1);
            buffer[12] = (byte)(MainVM.Aux1 >> 8);
            buffer[13] = (byte)MainVM.Aux1;
            buffer[14] = (byte)(Convert.ToInt32(MainVM.ObjectSizeLimit1) >> 8);
            buffer[15] = (byte)(Convert.ToInt32(MainVM.ObjectSizeLimit1));
            buffer[16] = (byte)(Convert.ToInt32(MainVM.ObjectSizeLimit2) >> 8);
            buffer[17] = (byte)(Convert.ToInt32(MainVM.ObjectSizeLimit2));
            buffer[18] = (byte)(Convert.ToInt32(MainVM.DetectionOfBlindZoneDistanceLimits) >> 8);
            buffer[19] = (byte)(Convert.ToInt32(MainVM.DetectionOfBlindZoneDistanceLimits));
            // Register 10 is zero here as well, matching WriteSet.
            buffer[20] = 0x00;
            buffer[21] = 0x00;
            buffer[22] = (byte)(Convert.ToInt32(MainVM.InitialAngle) >> 8);
            buffer[23] = (byte)(Convert.ToInt32(MainVM.InitialAngle));
            buffer[24] = (byte)(Convert.ToInt32(MainVM.TerminationAngle) >> 8);
            buffer[25] = (byte)(Convert.ToInt32(MainVM.TerminationAngle));
            buffer[26] = (byte)((int)(Convert.ToDouble(MainVM.PointResolution) * 10) >> 8);
            buffer[27] = (byte)((int)(Convert.ToDouble(MainVM.PointResolution) * 10));
            buffer[28] = (byte)(MainVM.ApplicationAlgorithmType >> 8);
            buffer[29] = (byte)MainVM.ApplicationAlgorithmType;
            buffer[30] = (byte)(MainVM.TheNumberOfPointsOnTheObject >> 8);
            buffer[31] = (byte)MainVM.TheNumberOfPointsOnTheObject;
            // For AGV and BasicsMIMO, bytes 32–33 and 38–39 stay zero; for the other types, bytes
            // 32 and 42–43 do.
            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO)
            {
                buffer[34] = (byte)MainVM.LowTempertureIndictorParameterText;

                buffer[35] = (byte)MainVM.LowTempertureAlarmParameterText;

                buffer[36] = (byte)MainVM.HighTempertureIndictorParameterText;

                buffer[37] = (byte)MainVM.HighTempertureAlarmParameterText;
                buffer[40] = (byte)(MainVM.Output3Binding | (MainVM.Output4Binding << 4));

                buffer[41] = (byte)(MainVM.Output1Binding | (MainVM.Output2Binding << 4));
                buffer[42] = (byte)(MainVM.RangeSelfDiagnosisSelectedIndex >> 8);
                buffer[43] = (byte)(MainVM.RangeSelfDiagnosisSelectedIndex);

            }
            else
            {
                buffer[33] = (byte)(MainVM.OutputSelfDiagnosisMode);
                int OSSD2 = OSSDMappedToRegister(MainVM.OSSD2);
                buffer[34] = (byte)(OSSD2 >> 8);
                buffer[35] = (byte)(OSSD2);
                buffer[36] = (byte)MainVM.LowTempertureIndictorParameterText;
                buffer[37] = (byte)MainVM.LowTempertureAlarmParameterText;
                buffer[38] = (byte)MainVM.HighTempertureIndictorParameterText;
                buffer[39] = (byte)MainVM.HighTempertureAlarmParameterText;
                buffer[40] = (byte)(MainVM.RangeSelfDiagnosisSelectedIndex >> 8);
                buffer[41] = (byte)(MainVM.RangeSelfDiagnosisSelectedIndex);

            }
            return buffer;
        }
        private void SetDeserialization(int[] ints)
        {
            // For IXRALIN_SF_V2 only the product type is taken. The early return also skips the
            // registry write at the end.
            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.IXRALIN_SF_V2)
            {
                MainVM.ProductType = ints[1];
                return;
            }
            MainVM.ProductType = ints[1];
            MainVM.Aux1 = ints[7];
            // OSSD registers pass through RegisterMappedToOSSD, while the writers pass them
            // through OSSDMappedToRegister.
            MainVM.OSSD1 = RegisterMappedToOSSD(ints[4]);
            // Undoes the +1 that WriteSet adds, so a register value of 3 gives ApplicationType 2.
            MainVM.ApplicationType = ints[6] - 1;
            MainVM.ResponseTime = ints[2];
            MainVM.RecoveryTime = ints[3];
            MainVM.CascadeInput = ints[5];
            // These MainVM fields are strings, so the numbers are turned into text. ints[11], the
            // register written as zero, is skipped.
            MainVM.ObjectSizeLimit1 = ints[8].ToString();

            MainVM.ObjectSizeLimit2 = ints[9].ToString();
            MainVM.DetectionOfBlindZoneDistanceLimits = ints[10].ToString();

            MainVM.InitialAngle = ints[12].ToString();
            MainVM.TerminationAngle = ints[13].ToString();

            MainVM.PointResolution = (ints[14] / 10.0).ToString();
            MainVM.ApplicationAlgorithmType = ints[15];

            MainVM.TheNumberOfPointsOnTheObject = ints[16];
            // For AGV and BasicsMIMO, ints[17] is still read, but WriteSet leaves that register
            // zero for them.
            MainVM.OutputSelfDiagnosisMode = ints[17];

            // For AGV types, ints[18] holds the first temperature register, yet it is still read
            // here as OSSD2.
            MainVM.OSSD2 = RegisterMappedToOSSD(ints[18]);

            int temperatureRegister;


            // WriteSet lays out BasicsMIMO like AGV, so it is read back the same way.
            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO)
            {
                temperatureRegister = 18;
                // AGV layouts keep the range self-diagnosis index in register 21, one later than
                // the other types.
                MainVM.RangeSelfDiagnosisSelectedIndex = ints[22];
            }
            else
            {
                temperatureRegister = 19;
                MainVM.RangeSelfDiagnosisSelectedIndex = ints[21];
                // RadarMode is a field, so the value outlives this call and drives the azimuth
                // choice below.
                RadarMode = ints[22];
                MainVM.RadarModeSelectdeIndex = RadarMode;





            }

            // temperatureRegister selects the first of the two temperature registers: 18 for AGV (and BasicsMIMO)
            // and 19 for other types, matching bytes 44–47 and 46–49 in WriteSet. Each register holds the
            // indicator in the high byte and the alarm in the low byte.
            MainVM.LowTempertureIndictorParameterText = ints[temperatureRegister] >> 8;
            // The sbyte cast makes the alarm thresholds signed, so a low byte of 0xF6 gives -10.
            // The indicators take the high byte by shift with no such cast.
            MainVM.LowTempertureAlarmParameterText = (sbyte)(ints[temperatureRegister] & 0xFF);
            MainVM.HighTempertureIndictorParameterText = ints[temperatureRegister + 1] >> 8;
            MainVM.HighTempertureAlarmParameterText = (sbyte)(ints[temperatureRegister + 1] & 0xFF);


            // ints[21] is read as the output-binding word for every type, while the non-AGV branch
            // above also takes it as the range self-diagnosis index. For example, 0x4321 gives
            // Output1 1, Output2 2, Output3 3 and Output4 4.
            MainVM.OutputIndicationType = ints[21];
            MainVM.Output1Binding = (ints[21] >> 0) & 0x000F;
            MainVM.Output2Binding = (ints[21] >> 4) & 0x000F;

            MainVM.Output3Binding = (ints[21] >> 8) & 0x000F;
            MainVM.Output4Binding = (ints[21] >> 12) & 0x000F;


            // RadarMode 1 selects 1080 azimuth steps of 270/1080 = 0.25° and hides the
            // standard-mode controls. Any other value gives 540 steps of 0.5°. For AGV and BasicsMIMO, RadarMode
            // is not read from ints and keeps its previous value.
            if (RadarMode == 1)
            {
                AzimuthResolution = 1080;

                // DoubleAzimuthResolution is 2160 here and 1080 in the 540 branch.
                DoubleAzimuthResolution = AzimuthResolution * 2;

                StepSize = 270.0 / AzimuthResolution;
                MainVM.StandardModeVisibility = Visibility.Collapsed;
            }
            else
            {
                AzimuthResolution = 540;


                DoubleAzimuthResolution = AzimuthResolution * 2;

                StepSize = 270.0 / AzimuthResolution;
                MainVM.StandardModeVisibility = Visibility.Visible;
            }
            // From 6.4.1, ints[18] is the register WriteSet fills from InputFunctionConfiguration,
            // and ints[24] gives the active area group.
            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion >= new Version("6.4.1"))
            {
                ///IN输入功能配置
                MainVM.InputFunctionConfiguration = (ints[18]);
                MainVM.TheCurrentlyActiveAreaGroup = (ints[24]);
            }



            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion >= new Version("6.3.2"))
            {
                // FunctionalSafety reads the point limit as one full 16-bit value; Basics and AGV
                // below split the same register into nibbles.
                MainVM.ObjectDetectionPointLimit = (ints[23]);
            }
            if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.Basics && SoftwareVersion >= new Version("3.9.11"))
              || (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV && SoftwareVersion.CompareTo(new Version("5.2.11")) >= 0))
            {
                // In is the low nibble and Out the high nibble, as packed into byte 55 by
                // WriteSet. For example, 0x25 gives In 5 and Out 2.
                MainVM.InObjectDetectionPointLimit = (ints[23] & 0x0F);
                MainVM.OutObjectDetectionPointLimit = (ints[23] >> 4 & 0x0F);
            }
            // ints[0] lies outside the written block. Its value is hashed with HashPassword and
            // stored under the registry value "user".
            ReadWrite.Registry_Set("user", ViewModel.ChangePasswordViewModel.HashPassword(ints[0].ToString()));

        }
        /// <summary>
        /// Click handler that writes the settings. Validation runs before the login check, and a
        /// click that reaches Login writes nothing. Type index 0 uses the HID frames with read-back
        /// and up to three tries; any other index uses ICommunication. The filter register 0x3F02
        /// is written only after the settings read back equal.
        /// </summary>
        private void WriteSet(object sender, RoutedEventArgs e)
        {

            if (!SetWriteValidation())
            {
                return;
            }
            // When the menu header is the Login resource, Login() runs and this click ends. Both
            // sides are objects, so == compares references.
            if (LoginMenuItem.Header == FindResource("Login"))
            {

                Login();

                return;

            }

            if (Type.SelectedIndex == 0)
            {
                bool writeVerified = false;

                // Each try writes and then reads back. A null from either call, or any byte
                // mismatch, spends the try, so the device can receive up to three writes.
                for (int i = 0; i < 3; i++)
                {
                    byte[] buffer = WriteSet();
                    byte[] readBack = ReadSetByteData();
                    if (buffer != null && readBack != null)
                    {
                        bool matches = true;
                        // Only the first buffer.Length bytes of readBack are compared, so any
                        // extra bytes from the larger read count are ignored.
                        for (int j = 0; j < buffer.Length; j++)
                        {
                            if (buffer[j] != readBack[j])
                            {
                                matches = false;
                                break;

                            }


                        }
                        if (matches)
                        {
                            writeVerified = true;
                            break;
                        }
                    }
                }

                if (writeVerified)
                {//写硬件过滤配置
                    // The filter register is written only for these type and SoftwareVersion
                    // ranges. Other devices get the success message after the settings alone.
                    if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion >= new Version("6.2.30")) ||
                     (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.Basics && SoftwareVersion >= new Version("3.7.1"))
                     || ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO) && SoftwareVersion >= new Version("5.1.7")))
                    {
                        // Bits 0–7 hold the eight checks from StainDetection to
                        // BlindZoneAssistedDetectionEnabled, bits 8–13 stay clear and ScanPatterns
                        // starts at bit 14. For example, StainDetection 1 with ScanPatterns 1
                        // gives 0x4001, sent as 0x40 0x01.
                        UInt16 data = (UInt16)(MainVM.StainDetection | MainVM.DistanceMeasurementComparison << 1 | MainVM.ComparisonOfLDDTemperatures << 2 | MainVM.LDDBiasComparison << 3 |
                           MainVM.ComparisonOfAPDTemperatures << 4 | MainVM.APDBiasComparison << 5 | MainVM.CascadeInputComparison << 6 |
                            MainVM.BlindZoneAssistedDetectionEnabled << 7 | MainVM.ScanPatterns << 14);

                        byte[] HardwareDataFilterCfg = new byte[2];
                        UInt32 HardwareDataFilterCfg_ModbusRegisterCount = 1;
                        // From FunctionalSafety 6.2.36 the write grows to five registers: the flag
                        // word followed by four no-echo limits, each big-endian.
                        // SetWriteValidation held those limits within 0–100, so Convert.ToInt16
                        // keeps them whole.
                        if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion >= new Version("6.2.36"))
                        {
                            HardwareDataFilterCfg = new byte[10];
                            HardwareDataFilterCfg_ModbusRegisterCount = 5;
                            HardwareDataFilterCfg[2] = (byte)(Convert.ToInt16(MainVM.NoEchoTotalRatio) >> 8);
                            HardwareDataFilterCfg[3] = (byte)Convert.ToInt16(MainVM.NoEchoTotalRatio);
                            HardwareDataFilterCfg[4] = (byte)(Convert.ToInt16(MainVM.MultiRegionContinuousNoEchopoints) >> 8);
                            HardwareDataFilterCfg[5] = (byte)Convert.ToInt16(MainVM.MultiRegionContinuousNoEchopoints);
                            HardwareDataFilterCfg[6] = (byte)(Convert.ToInt16(MainVM.LeftRightEdgeContinuousNoEchoPoints) >> 8);
                            HardwareDataFilterCfg[7] = (byte)Convert.ToInt16(MainVM.LeftRightEdgeContinuousNoEchoPoints);
                            HardwareDataFilterCfg[8] = (byte)(Convert.ToInt16(MainVM.ContinuousNochoPoints) >> 8);
                            HardwareDataFilterCfg[9] = (byte)Convert.ToInt16(MainVM.ContinuousNochoPoints);

                        }

                        // The flags fill the first register in both layouts and are written after
                        // the array may have been replaced above.
                        HardwareDataFilterCfg[0] = (byte)(data >> 8);
                        HardwareDataFilterCfg[1] = (byte)(data);
                        // A failed filter write shows a warning and returns before the success
                        // message, even though the settings block itself was written and verified.
                        if (!ICommunication.Write(0x3F02, HardwareDataFilterCfg_ModbusRegisterCount, HardwareDataFilterCfg))
                        {
                            资源.MessageBox.Warning((string)FindResource("DataWriteFailure"));
                            return;
                        }
                    }




                    资源.MessageBox.Success((string)FindResource("WriteDataSuccessfully"));



                }
                else
                {
                    资源.MessageBox.Warning((string)FindResource("DataWriteFailure"));
                }
            }
            else
            {
                // When ICommunication is not open, the click ends with no message.
                if (ICommunication.IsOpen())
                {
                    var buffer = SetSerialization();

                    bool matches;
                    // Writes 22 registers (44 bytes / 2) from 0x3D01, then reads the same range
                    // back with function code 3.
                    if (ICommunication.Write(0x3D01, (UInt16)(buffer.Length / 2), buffer))
                    {

                        byte[] readBack = ICommunication.Read(3, 0x3D01, (UInt16)(buffer.Length / 2));



                        if (readBack != null)
                        {
                            matches = true;
                            for (int i = 0; i < buffer.Length; i++)
                            {

                                if (readBack[i] != buffer[i])
                                {

                                    matches = false;
                                    break;
                                }
                            }


                            // The result messages and the filter write run through the
                            // dispatcher's Invoke, which waits until they finish on the UI thread.
                            Application.Current.Dispatcher.Invoke(new Action(delegate
                            {
                                if (!matches)
                                {
                                    资源.MessageBox.Warning((string)FindResource("WriteFailure"));
                                    return;
                                }

                                if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion >= new Version("6.2.30")) ||
                                (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.Basics && SoftwareVersion >= new Version("3.7.1"))
                                || ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.BasicsMIMO) && SoftwareVersion >= new Version("5.1.7")))
                                {
                                    // The flag word has the same bit layout as on the first
                                    // path; only this one register is written here.
                                    UInt16 data = (UInt16)(MainVM.StainDetection | MainVM.DistanceMeasurementComparison << 1 | MainVM.ComparisonOfLDDTemperatures << 2 | MainVM.LDDBiasComparison << 3 |
                                         MainVM.ComparisonOfAPDTemperatures << 4 | MainVM.APDBiasComparison << 5 | MainVM.CascadeInputComparison << 6 |
                                         MainVM.BlindZoneAssistedDetectionEnabled << 7 | MainVM.ScanPatterns << 14);
                                    // A failed write here likewise skips the success message.
                                    if (!ICommunication.Write(0x3F02, 1, new byte[] { (byte)(data >> 8), (byte)data }))
                                    {
                                        资源.MessageBox.Warning((string)FindResource("DataWriteFailure"));
                                        return;
                                    }
                                }



                                资源.MessageBox.Success((string)FindResource("WriteSuccseefully"));


                            }));
                        }
                        else
                        {
                            资源.MessageBox.Warning((string)FindResource("WriteFailure"));
                        }
                    }
                    else
                    {
                        资源.MessageBox.Warning((string)FindResource("WriteFailure"));
                    }
                }

            }
        }
        /// <summary>
        /// Removes RulerPath from the canvas, clears arrayList, and raises up by one only while
        /// enter is greater. Through this step up never passes enter. It then records CancelCircle
        /// as the operation.
        /// </summary>
        private void CancelCircle_Click(object sender, RoutedEventArgs e)
        {
            //清除圆的绘制
            canvas.Children.Remove(RulerPath);

            arrayList.Clear();





            if (enter > up)
            {
                up++;
            }

            operation = ViewModel.Common.Operation.CancelCircle;

        }
        /// <summary>
        /// Takes the same steps as CancelCircle_Click; only the recorded operation,
        /// CancelRectangular, differs.
        /// </summary>
        private void CancelRectangle(object sender, RoutedEventArgs e)
        {
            //清除正方形的绘制
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();

            if (enter > up)
            {
                up++;
            }
            operation = ViewModel.Common.Operation.CancelRectangular;
        }

        /// <summary>
        /// Runs on each size change of the window so Grid follows its height.
        /// </summary>
        private void MainSizeChange(object sender, SizeChangedEventArgs e)
        {
            // Grid takes the window's actual height minus 65.
            Grid.Height = Main.ActualHeight - 65;
        }
        #region 放大缩小代码
        private void Main_StateChanged(object sender, EventArgs e)
        {
            // This applies the same sizing when the window is maximized, minimized or restored.
            // Height keeps the restore size, so the actual height is used.
            Grid.Height = Main.ActualHeight - 65;
        }
        #endregion

    }
}

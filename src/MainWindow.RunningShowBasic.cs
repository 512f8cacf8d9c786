/*
 * Decodes a fixed-layout status frame from the device, where multi-byte values are big-endian and
 * angles, temperatures and voltages are signed tenths. The single method reads the frame in
 * several passes: a text summary for the file log, temperature boxes on the UI thread, three
 * 32-bit fault words turned into codes or descriptions, a timestamped output and zone log line
 * with version-dependent fields and indicator colours, and finally zone status colours and
 * per-output flags on MainVM. Fault reporting compares each word with the lastM1/M2/M3FaultWord
 * fields kept between calls, so the order in which frames arrive decides which changes get
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using IXRALIN.Model;
using System.Net.Sockets;
using Microsoft.Win32;
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using IXRALIN.ViewModel;
using static IXRALIN.ViewModel.LoginViewModel;
using System.Data.SQLite;
using static IXRALIN.ViewModel.Common.ReadAndWritetxt;
using System.Windows.Controls;
using System.Timers;

namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Decodes one running-status frame into the text log, the temperature boxes, the fault
        /// list, the output indicators and the zone status colours. Reads run up to index 125
        /// unconditionally. Any exception, such as a frame that is too short, is written to the
        /// text log by the catch, and everything after the failing read is skipped for that frame.
        /// </summary>
        private void RunningShowBasic(byte[] bytes)
        {
            // Refresh runs first with the same buffer. If it or any read below throws, the catch
            // logs the exception and the rest of this frame is skipped, including later UI
            // updates. Fields already assigned before the throw, such as a stored fault word, keep
            // their new values.
            try
            {
                //刷新状态图标
                Refresh(bytes);
                //操作界面显示各类结果
                StringBuilder stringBuilder = new StringBuilder();
                //电机运行圈数
                string motorTurns = (Convert.ToInt32((bytes[6] << 24) | (bytes[7] << 16) | (bytes[8] << 8) | (bytes[9])).ToString());
                // Bytes 6..9 are one big-endian unsigned count, e.g. 00 00 01 2C gives 300. The
                // same four bytes become turnCount further down.
                stringBuilder.AppendLine("\n电机运行圈数:  " + motorTurns);
                //M2
                //警戒区域  物体1   第一束激光的角度  激光束距离   最后一束激光的角度 激光束距离  最大尺寸
                stringBuilder.AppendLine("警戒区域物体1第一束激光角度:  " + ((Int16)((bytes[38] << 8) | (bytes[39])) / 10.0).ToString() + " 距离: " + (Convert.ToInt32(((bytes[40] << 8) | (bytes[41]))).ToString()) + "     最后一束激光角度:  " + (((Int16)(bytes[42] << 8) | (bytes[43])) / 10.0).ToString() + " 距离: " + (Convert.ToInt32(((bytes[44] << 8) | (bytes[45]))).ToString()) + " 尺寸: " + (Convert.ToInt32(((bytes[46] << 8) | (bytes[47]))).ToString()));
                //物体2 第一束激光的角度 激光束距离 最后一束激光的角度 激光束距离 尺寸
                stringBuilder.AppendLine("             物体2第一束激光角度:  " + ((Int16)((bytes[48] << 8) | (bytes[49])) / 10.0).ToString() + " 距离: " + (Convert.ToInt32((bytes[50] << 8) | (bytes[51])).ToString()) + "     最后一束激光角度:  " + (((Int16)((bytes[52] << 8) | (bytes[53])) / 10.0)).ToString() + " 距离: " + (Convert.ToInt32(((bytes[54] << 8) | (bytes[55]))).ToString()) + " 尺寸: " + (Convert.ToInt32(((bytes[56] << 8) | (bytes[57]))).ToString()));
                //物体3 第一束激光的角度 激光束距离   最后一束激光的角度  激光束距离  尺寸
                stringBuilder.AppendLine("             物体3第一束激光角度:  " + ((Int16)((bytes[58] << 8) | (bytes[59])) / 10.0).ToString() + " 距离: " + (Convert.ToInt32((bytes[60] << 8) | (bytes[61])).ToString()) + "     最后一束激光角度:  " + (((Int16)((bytes[62] << 8) | (bytes[63])) / 10.0)).ToString() + " 距离: " + (Convert.ToInt32(((bytes[64] << 8) | (bytes[65]))).ToString()) + " 尺寸: " + (Convert.ToInt32(((bytes[66] << 8) | (bytes[67]))).ToString()));
                //检测状态
                stringBuilder.AppendLine("检测状态:   " + (Convert.ToInt32(bytes[68])).ToString());
                //M3
                //危险区域  物体1 第一束激光的角度 激光束距离 最后一束激光的角度  激光束距离   最大尺寸
                stringBuilder.AppendLine("危险区域物体1第一束激光角度:  " + (((Int16)((bytes[70] << 8) | (bytes[71])) / 10.0)).ToString() + " 距离: " + (Convert.ToInt32(((bytes[72] << 8) | (bytes[73]))).ToString()) + "     最后一束激光角度:  " + (((Int16)((bytes[74] << 8) | (bytes[75])) / 10.0)).ToString() + " 距离: " + (Convert.ToInt32(((bytes[76] << 8) | (bytes[77]))).ToString()) + " 尺寸: " + (Convert.ToInt32(((bytes[78] << 8) | (bytes[79]))).ToString()));
                //物体2 第一束激光的角度 激光束距离 最后一束激光的角度 激光束距离 尺寸
                stringBuilder.AppendLine("             物体2第一束激光角度:  " + (((Int16)((bytes[80] << 8) | (bytes[81])) / 10.0)).ToString() + " 距离: " + (Convert.ToInt32(((bytes[82] << 8) | (bytes[83]))).ToString()) + "     最后一束激光角度:  " + (((Int16)((bytes[84] << 8) | (bytes[85])) / 10.0)).ToString() + " 距离: " + (Convert.ToInt32(((bytes[86] << 8) | (bytes[87]))).ToString()) + " 尺寸: " + (Convert.ToInt32(((bytes[88] << 8) | (bytes[89]))).ToString()));
                //物体3 第一束激光的角度 激光束距离 最后一束激光的角度  激光束距离   尺寸
                stringBuilder.AppendLine("             物体3第一束激光角度:  " + (((Int16)((bytes[90] << 8) | (bytes[91])) / 10.0)).ToString() + " 距离: " + (Convert.ToInt32(((bytes[92] << 8) | (bytes[93]))).ToString()) + "     最后一束激光角度:  " + (((Int16)((bytes[94] << 8) | (bytes[95])) / 10.0)).ToString() + " 距离: " + (Convert.ToInt32(((bytes[96] << 8) | (bytes[97]))).ToString()) + " 尺寸: " + (Convert.ToInt32(((bytes[98] << 8) | (bytes[99]))).ToString()));
                //检测状态
                stringBuilder.AppendLine("检测状态:   " + (Convert.ToInt32(bytes[100])).ToString());
                //LDD温度
                stringBuilder.AppendLine("LDD温度:" + (((short)((bytes[102] << 8) | bytes[103])) / 10.0).ToString() + "° 实际偏压: " + (((short)((bytes[104] << 8) | bytes[105])) / 10.0).ToString() + "V 目标偏压: " + (((short)((bytes[106] << 8) | bytes[107])) / 10.0).ToString() + "V");
                //APD温度
                stringBuilder.AppendLine("APD温度:" + (((short)((bytes[108] << 8) | bytes[109])) / 10.0).ToString() + "° 实际偏压: " + (((short)((bytes[110] << 8) | bytes[111])) / 10.0).ToString() + "V 目标偏压: " + (((short)((bytes[112] << 8) | bytes[113])) / 10.0).ToString() + "V");
                //LDD温度(故障时)
                stringBuilder.AppendLine("LDD温度(故障时):" + (((short)((bytes[114] << 8) | bytes[115])) / 10.0).ToString() + "° 实际偏压(故障时): " + (((short)((bytes[116] << 8) | bytes[117])) / 10.0).ToString() + "V 目标偏压(故障时): " + (((short)((bytes[118] << 8) | bytes[119])) / 10.0).ToString() + "V");
                //APD温度(故障时)
                stringBuilder.AppendLine("APD温度(故障时):" + (((short)((bytes[120] << 8) | bytes[121])) / 10.0).ToString() + "° 实际偏压(故障时): " + (((short)((bytes[122] << 8) | bytes[123])) / 10.0).ToString() + "V 目标偏压(故障时): " + (((short)((bytes[124] << 8) | bytes[125])) / 10.0).ToString() + "V");

                // The summary goes to the file log only and none of it is shown in the window.
                // Angles are cast to a signed 16-bit value before dividing by ten, so FF 9C reads
                // as -100 and prints as -10. Distances and sizes stay unsigned, from 0 to 65535.
                ReadAndWritetxt.Instance.Info(stringBuilder.ToString());

                // Dispatcher.Invoke runs the block on the UI thread and waits for it, so the boxes
                // are filled before fault decoding starts. The values are decoded again from the
                // same bytes the summary used, e.g. bytes 108..109 = 01 2C give 300, which shows
                // as 30°.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                 {
                     APDTemperature.Text = (((short)((bytes[108] << 8) | bytes[109])) / 10.0).ToString() + "°";
                     APDTemperatureInCaseOfFailure.Text = (((short)((bytes[120] << 8) | bytes[121])) / 10.0).ToString() + "°";
                     LDDTemperature.Text = (((short)((bytes[102] << 8) | bytes[103])) / 10.0).ToString() + "°";
                     LDDTemperatureInCaseOfFailure.Text = (((short)((bytes[114] << 8) | bytes[115])) / 10.0).ToString() + "°";
                 }));
                //M1异常故障标志位
                int m1FaultWord, m2FaultWord, m3FaultWord;
                // Each word starts at zero and is built big-endian by shifting in one byte at a
                // time, e.g. bytes 16..19 = 00 00 01 02 give 0x0102. If the first byte is 0x80 or
                // higher the int goes negative, and the bit tests below still read every bit, bit
                // 31 included, because each test masks with 1 after the shift.
                m1FaultWord = 0;
                m2FaultWord = 0;
                m3FaultWord = 0;

                for (int i = 16; i <= 19; i++)
                {
                    m1FaultWord = m1FaultWord << 8 | Convert.ToInt32(bytes[i]);
                }

                //M2异常故障标志位
                for (int i = 20; i <= 23; i++)
                {
                    m2FaultWord = m2FaultWord << 8 | Convert.ToInt32(bytes[i]);
                }

                //M3异常故障位
                for (int i = 26; i <= 29; i++)
                {
                    // The M3 word comes from bytes 26..29, skipping bytes 24 and 25.
                    m3FaultWord = m3FaultWord << 8 | Convert.ToInt32(bytes[i]);
                }

                string errorFaultDesc = "";
                // A word is reported only when it is non-zero and differs from the last stored
                // value, so a fault that persists across frames is appended once. A zero word is
                // stored too, so a fault that clears and recurs is reported again. M3 is handled
                // first, then M2, then M1, and that order is the order of the text.
                if (m3FaultWord != lastM3FaultWord)
                {
                    lastM3FaultWord = m3FaultWord;
                    // Bit j selects entry j of the fault table, with bit 0 being the lowest bit of
                    // the last byte. For example, bytes 26..29 = 00 00 00 05 set bits 0 and 2, so
                    // entries 0 and 2 are appended in that order.
                    for (int j = 0; j < 32; j++)
                    {
                        if (((m3FaultWord >> j) & 1) == 1)
                        {
                            // IsAdmin selects the readable Description, while other users get only
                            // the numeric Code. M3 entries end with a comma alone, whereas M2 and
                            // M1 entries end with a comma and a newline.
                            if (IsAdmin)
                                errorFaultDesc = errorFaultDesc + ErrorCode.M3Faults[j].Description + ",";
                            else
                                errorFaultDesc = errorFaultDesc + ErrorCode.M3Faults[j].Code.ToString() + ",";
                        }
                    }
                }

                //根据判断二进制数对应位数是1还是0，来判定异常状态
                if (m2FaultWord != lastM2FaultWord)
                {
                    lastM2FaultWord = m2FaultWord;
                    // Same bit-to-entry rule as for M3, applied to bytes 20..23 against M2Faults.
                    for (int i = 0; i < 32; i++)
                    {
                        if (((m2FaultWord >> i) & 1) == 1)
                        {
                            // Both branches read ErrorCode: the product type's own M1 and M2 tables
                            // (BasicsErrorCode) are not in the code.
                            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety)
                            {
                                if (IsAdmin)
                                    errorFaultDesc = errorFaultDesc + ErrorCode.M2Faults[i].Description + ",\n";
                                else
                                    errorFaultDesc = errorFaultDesc + ErrorCode.M2Faults[i].Code.ToString() + ",\n";
                            }
                            else
                            {
                                if (IsAdmin)
                                    errorFaultDesc = errorFaultDesc + ErrorCode.M2Faults[i].Description + ",\n";
                                else
                                    errorFaultDesc = errorFaultDesc + ErrorCode.M2Faults[i].Code.ToString() + ",\n";
                            }
                        }
                    }
                }

                //根据判断二进制数对应位数是1还是0，来判定异常状态
                if (m1FaultWord != lastM1FaultWord)
                {
                    // Bytes 16..19 are checked against M1Faults. A change here is reported even
                    // when M2 and M3 are unchanged, because each word is compared only with its
                    // own stored value.
                    lastM1FaultWord = m1FaultWord;
                    for (int i = 0; i < 32; i++)
                    {
                        if (((m1FaultWord >> i) & 1) == 1)
                        {
                            if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety)
                            {
                                if (IsAdmin)
                                    errorFaultDesc = errorFaultDesc + ErrorCode.M1Faults[i].Description + ",\n";
                                else
                                    errorFaultDesc = errorFaultDesc + ErrorCode.M1Faults[i].Code.ToString() + ",\n";
                            }
                            else
                            {
                                if (IsAdmin)
                                    errorFaultDesc = errorFaultDesc + ErrorCode.M1Faults[i].Description + ",\n";
                                else
                                    errorFaultDesc = errorFaultDesc + ErrorCode.M1Faults[i].Code.ToString() + ",\n";
                            }
                        }
                    }
                }
                // Nothing is added to the fault list when no word changed or every changed word is
                // zero.
                if (errorFaultDesc != "")
                {
                    // Only the final character is dropped. When the text ends in an M3 entry that
                    // is the trailing comma; when it ends in an M2 or M1 entry it is the newline,
                    // which leaves the comma in place.
                    errorFaultDesc = errorFaultDesc.Remove(errorFaultDesc.Length - 1, 1);
                    // Each batch is appended to MainVM.FaultContent on the UI thread, followed by
                    // a line of asterisks. The list grows by one block per frame with a change and
                    // is never cleared here.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        MainVM.FaultContent += (errorFaultDesc + $"\n********************\n");
                    }));
                }


                // Kept as an int for the parity test at the end of the method. With byte 6 at 0x80
                // or above the value is negative, e.g. FF FF FF FD gives -3, whose remainder by 2
                // is -1, so it takes the odd branch.
                int turnCount = bytes[6] << 24 | bytes[7] << 16 | bytes[8] << 8 | bytes[9];
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //输出日志
                    bool appendToLog = false;
                    // The flag checks read up to index 153. On a frame of 153 bytes or fewer,
                    // appendToLog stays false and the line goes to the file log only.
                    if (bytes.Length > 153)
                    {
                        // Output1Check pairs with the warning zones (sizes at 46..47 and 142..143,
                        // detection bits in bytes 37 and 35). Output2Check pairs with the danger
                        // zones (sizes at 78..79 and 152..153, bits in bytes 36 and 34). Any one
                        // enabled output with a non-zero size or a set bit is enough.
                        if (MainVM.Output1Check && Convert.ToInt32((bytes[46] << 8) | (bytes[47])) > 0)
                        {
                            appendToLog = true;
                        }
                        if (MainVM.Output2Check && Convert.ToInt32((bytes[78] << 8) | (bytes[79])) > 0)
                        {
                            appendToLog = true;
                        }
                        if (MainVM.Output1Check && Convert.ToInt32((bytes[142] << 8) | (bytes[143])) > 0)
                        {
                            appendToLog = true;
                        }
                        if (MainVM.Output2Check && Convert.ToInt32((bytes[152] << 8) | (bytes[153])) > 0)
                        {
                            appendToLog = true;
                        }
                        if (MainVM.Output1Check && ((bytes[37] & 1) == 1))
                        {
                            appendToLog = true;
                        }
                        if (MainVM.Output2Check && ((bytes[36] & 1) == 1))
                        {
                            appendToLog = true;
                        }
                        if (MainVM.Output1Check && ((bytes[35] & 1) == 1))
                        {
                            appendToLog = true;
                        }
                        if (MainVM.Output2Check && ((bytes[34] & 1) == 1))
                        {
                            appendToLog = true;
                        }
                    }
                    // Bit 0 of byte 15 is printed as AUX1 and bit 0 of byte 14 as OSSD. Both are
                    // stored in Output1flag and Output2flag on every frame, whether or not the
                    // line is shown.
                    Output1flag = bytes[15] & 1;
                    Output2flag = bytes[14] & 1;
                    var outputText = ": AUX1:" + ((bytes[15] & 1)).ToString() + "  OSSD:" + ((bytes[14] & 1)).ToString() + "\n";
                    // From 6.3.34 on, byte 14 is printed as two OSSD bits, bit 0 for M2 and bit 1
                    // for M3, e.g. byte 14 = 0x02 prints M2OSSD:0 M3OSSD:1.
                    if (SoftwareVersion.CompareTo(new System.Version("6.3.34")) >= 0)
                        outputText = ": AUX1:" + ((bytes[15] & 1)).ToString() + "  M2OSSD:" + ((bytes[14] & 1)).ToString() + "  M3OSSD:" + ((bytes[14] >> 1) & 1).ToString() + "\n";
                    // The M2 warning and danger parts always appear. Their detection bits come
                    // from bytes 37 and 36, and their block counts from bytes 68 and 69.
                    string logLine = DateTime.Now.ToString("HH:mm:ss.fff") + outputText + "M2警戒:起始角度:" + ((Int16)((bytes[38] << 8) | (bytes[39])) / 10.0).ToString() + "距离:" + (Convert.ToInt32(((bytes[40] << 8) | (bytes[41]))).ToString()) + "终止角度:" + (((Int16)(bytes[42] << 8) | (bytes[43])) / 10.0).ToString() + "距离:" + (Convert.ToInt32(((bytes[44] << 8) | (bytes[45]))).ToString())
                                + "\n尺寸:" + (Convert.ToInt32(((bytes[46] << 8) | (bytes[47]))).ToString()) + "检测状态" + ((bytes[37] & 1)).ToString() + "连续遮挡点数" + bytes[68].ToString() + "\nM2危险:起始角度:" +
                        (((Int16)((bytes[70] << 8) | (bytes[71])) / 10.0)).ToString() + "距离:" + (Convert.ToInt32(((bytes[72] << 8) | (bytes[73]))).ToString()) + "终止角度:" + (((Int16)((bytes[74] << 8) | (bytes[75])) / 10.0)).ToString() + "距离:"
                     + (Convert.ToInt32(((bytes[76] << 8) | (bytes[77]))).ToString()) + "\n尺寸:" + (Convert.ToInt32(((bytes[78] << 8) | (bytes[79]))).ToString()) + "检测状态" + ((bytes[36] & 1)).ToString() + "连续遮挡点数" + bytes[69].ToString() + "\n";
                    // From 6.2.36 on, the M3 warning and danger zones are appended from bytes
                    // 134..153, with detection bits from bytes 35 and 34 and block counts from
                    // bytes 100 and 101.
                    if (SoftwareVersion.CompareTo(new System.Version("6.2.36")) >= 0)
                    {
                        logLine += ("M3警戒:起始角度:" + (((Int16)((bytes[134] << 8) | (bytes[135])) / 10.0)).ToString() + "距离:" + (Convert.ToInt32(((bytes[136] << 8) | (bytes[137]))).ToString()) + "终止角度:" + (((Int16)(bytes[138] << 8) | (bytes[139])) / 10.0).ToString() + "距离:" + (Convert.ToInt32(((bytes[140] << 8) | (bytes[141]))).ToString())
                              + "\n尺寸:" + (Convert.ToInt32(((bytes[142] << 8) | (bytes[143]))).ToString()) + "检测状态" + ((bytes[35] & 1)).ToString() + "连续遮挡点数" + bytes[100].ToString() + "\nM3危险:起始角度:" +
                        (((Int16)((bytes[144] << 8) | (bytes[145])) / 10.0)).ToString() + "距离:" + (Convert.ToInt32(((bytes[146] << 8) | (bytes[147]))).ToString()) + "终止角度:" + (((Int16)((bytes[148] << 8) | (bytes[149])) / 10.0)).ToString() + "距离:"
                     + (Convert.ToInt32(((bytes[150] << 8) | (bytes[151]))).ToString()) + "\n尺寸:" + (Convert.ToInt32(((bytes[152] << 8) | (bytes[153]))).ToString()) + "检测状态" + ((bytes[34] & 1)).ToString() + "连续遮挡点数" + bytes[101].ToString() + "\n");
                    }
                    // Only frames with an enabled output active reach the on-screen list, and
                    // ListBoxEnd runs after each add. The file log below gets every line
                    // regardless.
                    if (appendToLog)
                    {
                        MainVM.LogLines.Add(logLine);
                        ListBoxEnd();
                    }
                    ReadAndWritetxt.Instance.Info(logLine);

                    // Below 6.2.0 the indicators test single bits, and path5 shows bit 1 of byte
                    // 14. From 6.2.0 on, path5 is left unchanged and whole bytes are compared
                    // instead.
                    if (SoftwareVersion.CompareTo(new System.Version("6.2.0")) < 0)
                    {
                        if ((bytes[15] & 1) == 1)
                        {
                            path1.Foreground = LS01Color.LightGreen;
                        }
                        else
                        {
                            path1.Foreground = LS01Color.LightGray;
                        }
                        if ((bytes[14] & 1) == 1)
                        {
                            path3.Foreground = LS01Color.LightGreen;
                        }
                        else
                        {
                            path3.Foreground = LS01Color.LightGray;
                        }
                        if (((bytes[14] >> 1) & 1) == 1)
                        {
                            path5.Foreground = LS01Color.LightGreen;
                        }
                        else
                        {
                            path5.Foreground = LS01Color.LightGray;
                        }
                    }
                    else
                    {
                        // Here byte 15 must equal exactly 1 for green, so for example 0x03 leaves
                        // path1 gray.
                        if (Convert.ToInt32(bytes[15]) == 1)
                        {
                            path1.Foreground = LS01Color.LightGreen;
                        }
                        else
                        {
                            path1.Foreground = LS01Color.LightGray;
                        }
                        // Any non-zero byte 14 turns path3 green, so either OSSD bit lights it.
                        if (Convert.ToInt32(bytes[14]) == 0)
                        {
                            path3.Foreground = LS01Color.LightGray;
                        }
                        else
                        {
                            path3.Foreground = LS01Color.LightGreen;
                        }
                    }
                }));

                //区域检测状态
                UInt16 MCU3AreaDetectStatus;
                UInt16 DebugFaultFlagBit;
                MCU3AreaDetectStatus = 0;
                DebugFaultFlagBit = 0;

                // Bytes 30..31 and 32..33 are logged as four hex digits, e.g. 01 0A prints 010A.
                // They drive nothing else in this method.
                MCU3AreaDetectStatus = (UInt16)(((UInt16)(bytes[30])) << 8 | bytes[31]);
                ReadAndWritetxt.Instance.Info("安全型雷达MCU3区域检测状态 " + MCU3AreaDetectStatus.ToString("X4"));

                DebugFaultFlagBit = (UInt16)(((UInt16)(bytes[32])) << 8 | bytes[33]);
                ReadAndWritetxt.Instance.Info("Debug故障标志 " + DebugFaultFlagBit.ToString("X4"));

                // Bytes 10..13 form a big-endian hour count and are only logged.
                ReadAndWritetxt.Instance.Info("运行时间" + (Convert.ToInt32((bytes[10] << 24 | bytes[11] << 16 | bytes[12] << 8 | bytes[13]))).ToString() + "小时");

                // For the FunctionalSafety type, a zone turns red only when both its M2 and M3
                // bits are set, so byte 37 = 1 with byte 35 = 0 keeps the alert zone green. Other
                // types look at the M2 byte alone. These assignments run on the calling thread,
                // not through the dispatcher.
                if (Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety)
                {
                    MainVM.AlertZoneStatus = ((bytes[37] & bytes[35] & 1) == 0) ? LS01Color.LightGreen : LS01Color.RED;
                    MainVM.DangerousAreaStatus = ((bytes[36] & bytes[34] & 1) == 0) ? LS01Color.LightGreen : LS01Color.RED;
                }
                else
                {
                    MainVM.AlertZoneStatus = ((bytes[37] & 1) == 0) ? LS01Color.LightGreen : LS01Color.RED;
                    MainVM.DangerousAreaStatus = ((bytes[36] & 1) == 0) ? LS01Color.LightGreen : LS01Color.RED;
                }
                // Even turn counts write bit 0 of bytes 37..34 to the plain status properties and
                // zero the E properties; odd counts do the reverse. In every frame one property of
                // each pair is 0, e.g. turnCount 300 fills M2WarningStatus while 301 fills
                // M2WarningStatusE.
                if (turnCount % 2 == 0)
                {
                    MainVM.M2WarningStatus = (bytes[37]) & 1;
                    MainVM.M2DangerStatus = (bytes[36]) & 1;
                    MainVM.M3WarningStatus = (bytes[35]) & 1;
                    MainVM.M3DangerStatus = (bytes[34]) & 1;

                    MainVM.M2WarningStatusE = 0;
                    MainVM.M2DangerStatusE = 0;
                    MainVM.M3WarningStatusE = 0;
                    MainVM.M3DangerStatusE = 0;
                }
                else
                {
                    MainVM.M2WarningStatus = 0;
                    MainVM.M2DangerStatus = 0;
                    MainVM.M3WarningStatus = 0;
                    MainVM.M3DangerStatus = 0;

                    MainVM.M2WarningStatusE = (bytes[37]) & 1;
                    MainVM.M2DangerStatusE = (bytes[36]) & 1;
                    MainVM.M3WarningStatusE = (bytes[35]) & 1;
                    MainVM.M3DangerStatusE = (bytes[34]) & 1;
                }
            }
            catch (Exception ex)
            {
                // Logged at Debug level, unlike the Info lines above. The next frame is decoded
                // from the start, and the stored fault words keep whatever was assigned before the
                // throw.
                ReadAndWritetxt.Instance.Debug(ex.ToString());
            }
        }
    }
}

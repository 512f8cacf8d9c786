/*
 * Decodes the lidar's running-status register blocks, logs them as text and turns their fault and
 * zone bits into colours and log lines on MainVM. The Read* methods poll the device and pass the
 * returned bytes to the decoders, with register counts chosen by product type and SoftwareVersion.
 * The monitoring-area half reads the stored distance table back, by hand-built HID frames or
 * chunked ICommunication reads depending on the selected communication type. It also rebuilds a
 * distance table from drawn shapes and packs it into two bytes per angle. These share RadarMode,
 * AzimuthResolution, DoubleAzimuthResolution and SoftwareVersion, and every control value is read
 * or changed through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections;
using System.Windows.Shapes;
using Environment = System.Environment;
using Path = System.Windows.Shapes.Path;
using IXRALIN.ViewModel;
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using Media = System.Windows.Media;
using Vector = System.Windows.Vector;
using System.Windows.Markup;
using System.Windows.Threading;
using System.IO;

namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region M2运行状态显示

        /// <summary>
        /// 对数组进行解析
        /// </summary>
        /// <param name="bytes">待解析的byte数组</param>
        private void RunningShow_LS01_SF_V2(Byte[] bytes)
        {
            // Offsets index the register data as read, big-endian. Bytes 4–7 hold run hours and
            // 8–11 motor revolutions. Bytes 12–27 hold four 32-bit fault words for M1–M4. Bytes
            // 32/33 and 154/155 hold the M2/M4 alert and danger bits. Bytes 34–153 and 156–275 are
            // the object blocks, and 277–307 are temperature and bias bytes. Any exception,
            // including one from a short array, is written to the text log and drops the rest of
            // the frame, so nothing more is decoded or recoloured.
            try
            {
                string hexDump = "";
                for (int i = 0; i < bytes.Length; i++)
                {
                    hexDump += bytes[i].ToString("X2") + " ";
                }
                StringBuilder sb = new StringBuilder();
                // The four bytes at 8–11 are joined high byte first into an int, so a top byte of
                // 0x80 or more prints as a negative count.
                sb.AppendLine("\n电机运行圈数:  " + Convert.ToInt32((bytes[8] << 24) | (bytes[9] << 16) | (bytes[10] << 8) | bytes[11]));
                // Each object takes 10 bytes and each area 30 bytes, so the block starts at 34 +
                // object*10 + area*30. For area 2, object 3 (area = 1, i = 2) that is 34 + 20 + 30
                // = 84, so the first angle is bytes 84/85 and the size is bytes 92/93. Four areas
                // span 120 bytes and end at 153.
                for (int area = 0; area < 4; area++)
                {
                    // Angles are signed 16-bit tenths of a degree, so 0x0384 = 900 gives 90.0°.
                    // Distance and size words are read unsigned, 0 to 65535.
                    for (int i = 0; i < 3; i++)
                    {
                        //34 35 定义的起始的角度 36 37 定义的起始的距离 38 39 定义的结束角度 40 41 定义的结束的距离 42 43 尺寸
                        sb.AppendLine("M2区域" + (area + 1) + "物体" + (i + 1) + "第一束激光角度:  " + ((short)((bytes[34 + i * 10 + area * 30] << 8) | bytes[35 + i * 10 + area * 30]) / 10.0) + " 距离: " + Convert.ToInt32((bytes[36 + i * 10 + area * 30] << 8) | bytes[37 + i * 10 + area * 30])
                            + "     最后一束激光角度:  " + ((short)((bytes[38 + i * 10 + area * 30] << 8) | bytes[39 + i * 10 + area * 30]) / 10.0) + " 距离: " + Convert.ToInt32((bytes[40 + i * 10 + area * 30] << 8) | bytes[41 + i * 10 + area * 30])
                            + " 尺寸: " + Convert.ToInt32((bytes[42 + i * 10 + area * 30] << 8) | bytes[43 + i * 10 + area * 30]));
                    }
                }
                // Uses the same 10-byte-object, 30-byte-area layout as the M2 loop, shifted to
                // start at 156, so the last size word of area 4, object 3 is bytes 274/275.
                for (int area = 0; area < 4; area++)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        //156 157 定义的起始角度 158 159 定义的起始距离 160 161 定义的结束角度 162 163 定义结束的距离 164 165 尺寸
                        sb.AppendLine("M4区域" + (area + 1) + "物体" + (i + 1) + "第一束激光角度:  " + ((short)((bytes[156 + i * 10 + area * 30] << 8) | bytes[157 + i * 10 + area * 30]) / 10.0) + " 距离: " + Convert.ToInt32((bytes[158 + i * 10 + area * 30] << 8) | bytes[159 + i * 10 + area * 30])
                            + "     最后一束激光角度:  " + ((short)((bytes[160 + i * 10 + area * 30] << 8) | bytes[161 + i * 10 + area * 30]) / 10.0) + " 距离: " + Convert.ToInt32((bytes[162 + i * 10 + area * 30] << 8) | bytes[163 + i * 10 + area * 30])
                            + " 尺寸: " + Convert.ToInt32((bytes[164 + i * 10 + area * 30] << 8) | bytes[165 + i * 10 + area * 30]));
                    }
                }

                // In each of the four status bytes, bit 0 is area 1 and bit 1 is area 2. Byte
                // 33/155 carries danger and byte 32/154 carries alert. A byte of 0x02 therefore
                // prints 0 for area 1 and 1 for area 2.
                sb.AppendLine("检测状态:");
                sb.AppendLine("M2危险区域1:" + (bytes[33] & 0x01));
                sb.AppendLine("M2危险区域2:" + ((bytes[33] >> 1) & 0x01));
                sb.AppendLine("M2警戒区域1:" + (bytes[32] & 0x01));
                sb.AppendLine("M2警戒区域2:" + ((bytes[32] >> 1) & 0x01));
                sb.AppendLine("M4危险区域1:" + (bytes[155] & 0x01));
                sb.AppendLine("M4危险区域2:" + ((bytes[155] >> 1) & 0x01));
                sb.AppendLine("M4警戒区域1:" + (bytes[154] & 0x01));
                sb.AppendLine("M4警戒区域2:" + ((bytes[154] >> 1) & 0x01));

                // The groups step by four bytes from 277, and each line prints the first three
                // bytes of its group as unsigned values from 0 to 255. Unlike
                // ReadDebug_LS01_SF_V2, temperatures here are not sign-extended.
                sb.AppendLine("M1LDD温度:" + bytes[277] + "° 目标偏压: " + bytes[278] + "V 实际偏压: " + bytes[279] + "V");
                sb.AppendLine("APD温度:" + bytes[281] + "° 目标偏压: " + bytes[282] + "V 实际偏压: " + bytes[283] + "V");
                sb.AppendLine("故障时LDD温度:" + bytes[285] + "° 目标偏压: " + bytes[286] + "V 实际偏压: " + bytes[287] + "V");
                sb.AppendLine("APD温度:" + bytes[289] + "° 目标偏压: " + bytes[290] + "V 实际偏压: " + bytes[291] + "V");
                sb.AppendLine("M3LDD温度:" + bytes[293] + "° 目标偏压: " + bytes[294] + "V 实际偏压: " + bytes[295] + "V");
                sb.AppendLine("APD温度:" + bytes[297] + "° 目标偏压: " + bytes[298] + "V 实际偏压: " + bytes[299] + "V");
                sb.AppendLine("故障时LDD温度:" + bytes[301] + "° 目标偏压: " + bytes[302] + "V 实际偏压: " + bytes[303] + "V");
                sb.AppendLine("APD温度:" + bytes[305] + "° 目标偏压: " + bytes[306] + "V 实际偏压: " + bytes[307] + "V");

                // Writes the whole decoded text as one Info entry before any UI work, so the text
                // log holds the frame even when a later step throws.
                ReadAndWritetxt.Instance.Info(sb.ToString());
                // Runs synchronously on the UI thread. The inner catch swallows any error in this
                // block, so such an error never reaches the outer handler and never stops the
                // fault handling that follows.
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    try
                    {
                        List<LidarFault> Faultcodes = new List<LidarFault>();

                        // M_Code is built from bytes 12–15 the same big-endian way as m1FaultWord
                        // below. Each table row holds a name and its bit mask, and M1 rows add an
                        // English text. The M1 table has no masks between 0x00010000 and
                        // 0x00100000, while the M2–M4 tables share one list.
                        LidarFault lidarFault = new LidarFault
                        {
                            M_Code = (UInt32)bytes[12] << 24 | (UInt32)bytes[13] << 16 | (UInt32)bytes[14] << 8 | bytes[15],
                            M1_Err_List = new List<List<string>>
                        {
                            new List<string>{ "LDD温度过高", "0X00000001", "Laser diode temperature too high" },
                            new List<string>{ "LDD温度过低", "0X00000002", "Laser diode temperature too low" },
                            new List<string>{ "APD温度过高", "0X00000004", "Avalanche diode temperature too high" },
                            new List<string>{ "APD温度过低", "0X00000008", "Avalanche diode temperature too low" },
                            new List<string>{ "LDD电流过高", "0X00000010", "Laser diode current too high" },
                            new List<string>{ "LDD电流过低", "0X00000020", "Laser diode current too low" },
                            new List<string>{ "反馈电流过高", "0X00000040", "Feedback current too high" },
                            new List<string>{ "反馈电流过低", "0X00000080", "Feedback current too low" },
                            new List<string>{ "监控区域输出错误", "0X00000100", "Monitoring the area output error" },
                            new List<string>{ "Flash写入错误", "0X00000200", "Flash write errors" },
                            new List<string>{ "角度测量值错误", "0X00000400", "Angle measurement error" },
                            new List<string>{ "阈值设定值错误", "0X00000800", "Threshold setting error" },
                            new List<string>{ "阈值补偿表错误", "0X00001000", "Threshold compensation table error" },
                            new List<string>{ "Flash读取错误", "0X00002000", "Flash read error" },
                            new List<string>{ "用户数据校验错误", "0X00004000", "User data validation error" },
                            new List<string>{ "光轴错误", "0X00008000", "The optical axis error" },
                            new List<string>{ "阈值矩阵通信错误", "0X00200000", "Threshold matrix communication errors" },
                            new List<string>{ "CAN波特率故障", "0X00400000", "CAN baud rate fault" },
                            new List<string>{ "CAN通信故障", "0X00800000", "CAN communication fault" },
                            new List<string>{ "电机转速异常", "0X01000000", "Motor speed abnormality" },
                            new List<string>{ "内部错误", "0X02000000", "An internal error" },
                            new List<string>{ "输出配置下载错误", "0X20000000", "Output configuration download error" },
                            new List<string>{ "调试模式", "0X40000000", "debugging mode" },
                            new List<string>{ "出厂模式", "0X80000000", "Factory mode" }
                        },

                            M2_Err_List = new List<List<string>>
                        {
                            new List<string>{ "编码器故障", "0X00000001" },
                            new List<string>{ "LDD温度过高", "0X00000002" },
                            new List<string>{ "LDD温度过低", "0X00000004" },
                            new List<string>{ "APD温度过高", "0X00000008" },
                            new List<string>{ "APD温度过低", "0X00000010" },
                            new List<string>{ "LDD电流过高", "0X00000020" },
                            new List<string>{ "LDD电流过低", "0X00000040" },
                            new List<string>{ "反馈电流过高", "0X00000080" },
                            new List<string>{ "反馈电流过低", "0X00000100" },
                            new List<string>{ "监控区域输出错误", "0X00000200" },
                            new List<string>{ "Flash写入错误", "0X00000400" },
                            new List<string>{ "角度测量值错误", "0X00000800" },
                            new List<string>{ "阈值设定值错误", "0X00001000" },
                            new List<string>{ "阈值补偿表错误", "0X00002000" },
                            new List<string>{ "Flash读取错误", "0X00004000" },
                            new List<string>{ "用户数据校验错误", "0X00008000" },
                            new List<string>{ "光轴错误", "0X00010000" },
                            new List<string>{ "阈值矩阵通信错误", "0X00020000" },
                            new List<string>{ "CAN波特率故障", "0X00040000" },
                            new List<string>{ "CAN通信故障", "0X00080000" },
                            new List<string>{ "电机转速异常", "0X00100000" },
                            new List<string>{ "内部错误", "0X00200000" },
                            new List<string>{ "启动内部时钟丢失", "0X10000000" },
                            new List<string>{ "输出配置下载错误", "0X20000000" },
                            new List<string>{ "调试模式", "0X40000000" },
                            new List<string>{ "出厂模式", "0X80000000" }
                        },

                            M3_Err_List = new List<List<string>>
                        {
                            new List<string>{ "编码器故障", "0X00000001" },
                            new List<string>{ "LDD温度过高", "0X00000002" },
                            new List<string>{ "LDD温度过低", "0X00000004" },
                            new List<string>{ "APD温度过高", "0X00000008" },
                            new List<string>{ "APD温度过低", "0X00000010" },
                            new List<string>{ "LDD电流过高", "0X00000020" },
                            new List<string>{ "LDD电流过低", "0X00000040" },
                            new List<string>{ "反馈电流过高", "0X00000080" },
                            new List<string>{ "反馈电流过低", "0X00000100" },
                            new List<string>{ "监控区域输出错误", "0X00000200" },
                            new List<string>{ "Flash写入错误", "0X00000400" },
                            new List<string>{ "角度测量值错误", "0X00000800" },
                            new List<string>{ "阈值设定值错误", "0X00001000" },
                            new List<string>{ "阈值补偿表错误", "0X00002000" },
                            new List<string>{ "Flash读取错误", "0X00004000" },
                            new List<string>{ "用户数据校验错误", "0X00008000" },
                            new List<string>{ "光轴错误", "0X00010000" },
                            new List<string>{ "阈值矩阵通信错误", "0X00020000" },
                            new List<string>{ "CAN波特率故障", "0X00040000" },
                            new List<string>{ "CAN通信故障", "0X00080000" },
                            new List<string>{ "电机转速异常", "0X00100000" },
                            new List<string>{ "内部错误", "0X00200000" },
                            new List<string>{ "启动内部时钟丢失", "0X10000000" },
                            new List<string>{ "输出配置下载错误", "0X20000000" },
                            new List<string>{ "调试模式", "0X40000000" },
                            new List<string>{ "出厂模式", "0X80000000" }
                        },

                            M4_Err_List = new List<List<string>>
                        {
                            new List<string>{ "编码器故障", "0X00000001" },
                            new List<string>{ "LDD温度过高", "0X00000002" },
                            new List<string>{ "LDD温度过低", "0X00000004" },
                            new List<string>{ "APD温度过高", "0X00000008" },
                            new List<string>{ "APD温度过低", "0X00000010" },
                            new List<string>{ "LDD电流过高", "0X00000020" },
                            new List<string>{ "LDD电流过低", "0X00000040" },
                            new List<string>{ "反馈电流过高", "0X00000080" },
                            new List<string>{ "反馈电流过低", "0X00000100" },
                            new List<string>{ "监控区域输出错误", "0X00000200" },
                            new List<string>{ "Flash写入错误", "0X00000400" },
                            new List<string>{ "角度测量值错误", "0X00000800" },
                            new List<string>{ "阈值设定值错误", "0X00001000" },
                            new List<string>{ "阈值补偿表错误", "0X00002000" },
                            new List<string>{ "Flash读取错误", "0X00004000" },
                            new List<string>{ "用户数据校验错误", "0X00008000" },
                            new List<string>{ "光轴错误", "0X00010000" },
                            new List<string>{ "阈值矩阵通信错误", "0X00020000" },
                            new List<string>{ "CAN波特率故障", "0X00040000" },
                            new List<string>{ "CAN通信故障", "0X00080000" },
                            new List<string>{ "电机转速异常", "0X00100000" },
                            new List<string>{ "内部错误", "0X00200000" },
                            new List<string>{ "启动内部时钟丢失", "0X10000000" },
                            new List<string>{ "输出配置下载错误", "0X20000000" },
                            new List<string>{ "调试模式", "0X40000000" },
                            new List<string>{ "出厂模式", "0X80000000" }
                        },
                        };
                    }
                    catch (Exception)
                    { }
                });

                #region 判断是否显示区域错误

                // The four 32-bit fault words sit back to back at 12, 16, 20 and 24, each read
                // high byte first. For example, bytes 00 00 00 05 give 0x00000005.
                UInt32 m1FaultWord = (UInt32)bytes[12] << 24 | (UInt32)bytes[13] << 16 | (UInt32)bytes[14] << 8 | bytes[15];
                UInt32 m2FaultWord = (UInt32)bytes[16] << 24 | (UInt32)bytes[17] << 16 | (UInt32)bytes[18] << 8 | bytes[19];
                UInt32 m3FaultWord = (UInt32)bytes[20] << 24 | (UInt32)bytes[21] << 16 | (UInt32)bytes[22] << 8 | bytes[23];
                UInt32 m4FaultWord = (UInt32)bytes[24] << 24 | (UInt32)bytes[25] << 16 | (UInt32)bytes[26] << 8 | bytes[27];
                // A single set bit in any of the four words marks the monitoring area as in error.
                // The state clears only when a frame arrives with all four words zero.
                if (m1FaultWord == 0 && m2FaultWord == 0 && m3FaultWord == 0 && m4FaultWord == 0)
                {
                    UpdateMonitoringAreaErrorStatus(false);
                }
                else
                {
                    UpdateMonitoringAreaErrorStatus(true);
                }

                #endregion

                // One timestamp string, in the current culture's default format, is shared by
                // every fault line of this frame.
                string dateTime = DateTime.Now.ToString();

                StringBuilder stringBuilder = new StringBuilder();

                if (m1FaultWord != 0)
                {
                    // Walks bit positions 0 to 31 and uses the position as an index into M1Faults.
                    // A word of 0x00000005 therefore yields two lines, for entries 0 and 2. Any
                    // set bit must have a table entry at that index; otherwise the lookup throws,
                    // the outer catch logs it, and the zone colours below are not updated for this
                    // frame.
                    for (int i = 0; i < 32; i++)
                    {
                        if ((m1FaultWord >> i & 1) == 1)
                        {
                            stringBuilder.Append("M1:");
                            // Admins get the timestamp, the code and the description in
                            // parentheses. Other users get only the code. Each line is prefixed
                            // with the unit label and ends in "\n".
                            if (IsAdmin)
                            {
                                stringBuilder.Append(dateTime + " " + LS01_SF_V2_ErrorCode.M1Faults[i].Code + "(" + LS01_SF_V2_ErrorCode.M1Faults[i].Description + ")\n");
                            }
                            else
                            {
                                stringBuilder.Append(LS01_SF_V2_ErrorCode.M1Faults[i].Code + "\n");
                            }
                        }
                    }
                }

                if (m2FaultWord != 0)
                {
                    // Same bit walk as M1, indexed into M2Faults.
                    for (int i = 0; i < 32; i++)
                    {
                        if ((m2FaultWord >> i & 1) == 1)
                        {
                            stringBuilder.Append("M2:");
                            if (IsAdmin)
                            {
                                stringBuilder.Append(dateTime + " " + LS01_SF_V2_ErrorCode.M2Faults[i].Code + "(" + LS01_SF_V2_ErrorCode.M2Faults[i].Description + ")\n");
                            }
                            else
                            {
                                stringBuilder.Append(LS01_SF_V2_ErrorCode.M2Faults[i].Code + "\n");
                            }
                        }
                    }
                }
                if (m3FaultWord != 0)
                {
                    // Same bit walk, indexed into M3Faults.
                    for (int i = 0; i < 32; i++)
                    {
                        if ((m3FaultWord >> i & 1) == 1)
                        {
                            stringBuilder.Append("M3:");
                            if (IsAdmin)
                            {
                                stringBuilder.Append(dateTime + " " + LS01_SF_V2_ErrorCode.M3Faults[i].Code + "(" + LS01_SF_V2_ErrorCode.M3Faults[i].Description + ")\n");
                            }
                            else
                            {
                                stringBuilder.Append(LS01_SF_V2_ErrorCode.M3Faults[i].Code + "\n");
                            }
                        }
                    }
                }
                if (m4FaultWord != 0)
                {
                    // Same bit walk, indexed into M4Faults.
                    for (int i = 0; i < 32; i++)
                    {
                        if ((m4FaultWord >> i & 1) == 1)
                        {
                            stringBuilder.Append("M4:");
                            if (IsAdmin)
                            {
                                stringBuilder.Append(dateTime + " " + LS01_SF_V2_ErrorCode.M4Faults[i].Code + "(" + LS01_SF_V2_ErrorCode.M4Faults[i].Description + ")\n");
                            }
                            else
                            {
                                stringBuilder.Append(LS01_SF_V2_ErrorCode.M4Faults[i].Code + "\n");
                            }
                        }
                    }
                }
                // Only frames with at least one set fault bit produce a UI log entry. The whole
                // multi-line text becomes a single LogLines item.
                if (stringBuilder.ToString() != "")
                {
                    // Invoke blocks until the item is added, so ListBoxEnd queues its scroll after
                    // the new item already exists.
                    this.Dispatcher.Invoke((Action)delegate
                    {
                        MainVM.LogLines.Add(stringBuilder.ToString());
                        ListBoxEnd();
                    });
                    // The text log gets the same fault lines, with a leading newline.
                    ReadAndWritetxt.Instance.Info("\n" + stringBuilder.ToString());
                }
                // Run hours come from bytes 4–7, big-endian, and are logged on every successfully
                // parsed frame, with or without faults.
                ReadAndWritetxt.Instance.Info("运行时间" + Convert.ToInt32((bytes[4] << 24) | (bytes[5] << 16) | (bytes[6] << 8) | (bytes[7])) + "小时");
                // Red needs bit 0 set in both byte 32 and byte 154. For example, 0x01 & 0x03 & 1 =
                // 1 gives red, while 0x01 & 0x02 & 1 = 0 gives light green. Bit 1 (area 2) does
                // not affect the colour.
                if ((bytes[32] & bytes[154] & 1) != 0)
                {
                    MainVM.AlertZoneStatus = LS01Color.RED;
                }
                else
                {
                    MainVM.AlertZoneStatus = LS01Color.LightGreen;
                }
                // Same rule for danger, using bit 0 of bytes 33 and 155 together.
                if ((bytes[33] & bytes[155] & 1) != 0)
                {
                    MainVM.DangerousAreaStatus = LS01Color.RED;
                }
                else
                {
                    MainVM.DangerousAreaStatus = LS01Color.LightGreen;
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception text at debug level and leaves with the remaining steps
                // skipped, so colours and the error status keep their previous values.
                ReadAndWritetxt.Instance.Debug(ex.ToString());
                return;
            }
        }
        /// <summary>
        /// Scrolls LogListBox to its newest item. The work is queued at Background priority, below
        /// render, so it runs after the newly added item has been laid out. An empty list is left
        /// alone.
        /// </summary>
        private void ListBoxEnd()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if (LogListBox.Items.Count > 0)
                {
                    LogListBox.ScrollIntoView(LogListBox.Items[LogListBox.Items.Count - 1]);
                }

            }));
        }
        /// <summary>
        /// 判断软件版本，版本不一致则布局不一样
        /// </summary>
        public bool IsVersion()
        {
            //判断当前是什么产品和当前产品的软件版本来选择读取的数据
            //发版时需要修改
            if (
                ((Model.Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new System.Version("6.2.28")) >= 0)
                || (Model.Lidar.LidarType == ProductTypeEnum.AGV && SoftwareVersion.CompareTo(new System.Version("5.1.8")) >= 0)
                || (Model.Lidar.LidarType == ProductTypeEnum.Basic && SoftwareVersion.CompareTo(new System.Version("3.8.2")) >= 0)))
            {
                // True only for the three listed product types at or above their thresholds. For
                // example, AGV at 5.1.8 gives true and at 5.1.7 gives false. Any other product
                // type always gives false.
                return true;
            }
            return false;
        }
        /// <summary>
        /// 一次性请求运行状态数据
        /// </summary>
        private void ReadRunningStatus_LS01_SF_V2()
        {
            // Asks for 174 registers from 30021. At two bytes per register that is 348 bytes,
            // which covers every offset up to 307 that RunningShow_LS01_SF_V2 indexes.
            var read = ICommunication.Read((byte)ModbusFunctionCode.广播码, 30021, 174);

            if (read != null)
            {
                byte[] frame = new byte[read.Length + 6];
                Array.Copy(read, 0, frame, 6, read.Length);
                // The decoder receives the data as returned, starting at index 0, which matches
                // the offsets it uses.
                RunningShow_LS01_SF_V2(read);
            }
            else
            {
                // A failed read (null) is shown as a monitoring-area error, the same as a non-zero
                // fault word.
                UpdateMonitoringAreaErrorStatus(true);
            }
        }



        /// <summary>
        /// 一次性请求四个M运行状态
        /// </summary>
        private void ReadDebug_LS01_SF_V2()
        {
            // Four registers give eight bytes, laid out as pairs of M2 and M4 values: LDD
            // temperature, LDD bias, APD temperature, APD bias.
            var read = ICommunication.Read((byte)ModbusFunctionCode.广播码, 30199, 4);
            if (read != null)
            {
                // Temperatures are cast through sbyte, so 0xF6 reads as -10. Bias bytes stay
                // unsigned, from 0 to 255.
                int m2LddTemperature = (sbyte)read[0];
                int m4LddTemperature = (sbyte)read[1];
                int m2LddBias = read[2];
                int m4LddBias = read[3];
                int m2ApdTemperature = (sbyte)read[4];
                int m4ApdTemperature = (sbyte)read[5];
                int m2ApdBias = read[6];
                int m4ApdBias = read[7];
                var m2Text = "M2LLD温度:" + m2LddTemperature + " 偏压:" + m2LddBias + " APD温度:" + m2ApdTemperature + " 偏压:" + m2ApdBias + "\n";
                var m4Text = "M4LLD温度:" + m4LddTemperature + " 偏压:" + m4LddBias + " APD温度:" + m4ApdTemperature + " 偏压:" + m4ApdBias + "\n";
                // The readings are only logged and never shown in the UI. A null read logs
                // nothing.
                ReadAndWritetxt.Instance.Info(m2Text + m4Text);
            }
        }

        private void ReadRunningStatusBasic()
        {
            byte[] read;

            // Newer firmware, as decided by IsVersion, gets 80 registers; older firmware gets 60.
            if (IsVersion())//6.2.28以上
            {
                read = ICommunication.Read((byte)ModbusFunctionCode.广播码, 17664, 80);
            }
            else
            {
                read = ICommunication.Read((byte)ModbusFunctionCode.广播码, 17664, 60);
            }

            if (read != null)
            {
                // The data is shifted to start at index 6, leaving six zero bytes in front. This
                // is the same data offset the HID replies use in ReadMonitoringToPolarCoordinates
                // (read[6 + i]).
                byte[] frame = new byte[read.Length + 6];
                Array.Copy(read, 0, frame, 6, read.Length);
                RunningShowBasic(frame);
                // realTimeShow may be null, in which case only RunningShowBasic sees the frame. A
                // null read leaves the display unchanged, with no error status set.
                realTimeShow?.Refresh(frame);
            }
        }

        private void ReadRunningStatusAGV()
        {
            byte[] read;
            // This check is independent of IsVersion. The AGV threshold here is 5.1.7, and it
            // selects 96 registers instead of 92.
            if (Model.Lidar.LidarType == ProductTypeEnum.AGV && SoftwareVersion >= new System.Version("5.1.7"))
            {
                read = ICommunication.Read((byte)ModbusFunctionCode.广播码, 17664, 96);
            }
            else
            {
                read = ICommunication.Read((byte)ModbusFunctionCode.广播码, 17664, 92);
            }
            if (read != null)
            {
                // Same six-byte prefix as in ReadRunningStatusBasic, before passing the frame to
                // RunningShowAGV and realTimeShow.
                byte[] frame = new byte[read.Length + 6];
                Array.Copy(read, 0, frame, 6, read.Length);
                RunningShowAGV(frame);
                realTimeShow?.Refresh(frame);
            }
        }

        #endregion
        #region Save Output

        /// <summary>
        /// Returns one distance per angle step (AzimuthResolution entries), decoded from big-endian
        /// 16-bit words. It returns null on a failed HID reply or on any exception. flag matters
        /// only on the HID path when RadarMode is not 1.
        /// </summary>
        private double[] ReadMonitoringToPolarCoordinates(bool flag)
        {

            //本段代码可以根据上位机需要的数据格式来二次封装
            int communicationType;
            try
            {
                double[] distances = new double[AzimuthResolution];
                communicationType = 0;
                // The selected index of the Type control is read synchronously on the UI thread,
                // so this method can run on a worker thread.
                Application.Current.Dispatcher.Invoke(new Action(delegate ()
                {
                    communicationType = Type.SelectedIndex;

                }));
                // Index 0 uses raw HID frames. Any other index uses ICommunication reads in
                // chunks.
                if (communicationType == 0)//监测点已经进行了处理
                {
                    if (RadarMode == 1)
                    {
                        // Bytes 4–5 carry the start word and bytes 6–7 the word 0x021C (540). The
                        // array is passed to CRC.CRC16 by reference before it is sent.
                        var write = new byte[] { 0xF4, 0x01, CommunicationMCUID, 0x04, 0x9c, 0x40, 0x02, 0x1C, 0x00, 0x00 };
                        CRC.CRC16(ref write);
                        var read = HID.Instance.Send(write);
                        if (read == null)
                            return null;

                        // Reply data begins at index 6. This loop fills distances[0 ..
                        // AzimuthResolution/2) from the first reply.
                        for (int i = 0; i < DoubleAzimuthResolution / 2; i += 2)
                        {
                            distances[i / 2] = (read[6 + i] << 8 | read[7 + i]);
                        }

                        // 0x9E5C is 540 above 0x9C40, so this second request continues exactly
                        // where the first one ended.
                        write = new byte[] { 0xF4, 0x01, CommunicationMCUID, 0x04, 0x9e, 0x5c, 0x02, 0x1C, 0x00, 0x00 };
                        CRC.CRC16(ref write);
                        read = HID.Instance.Send(write);
                        if (read == null)
                            return null;

                        // i keeps counting across the whole table so that i / 2 lands in the upper
                        // half of distances, while the read index is rebased to the start of the
                        // second reply.
                        for (int i = DoubleAzimuthResolution / 2; i < DoubleAzimuthResolution; i += 2)
                        {
                            distances[i / 2] = (read[6 + i - DoubleAzimuthResolution / 2] << 8 | read[7 + i - DoubleAzimuthResolution / 2]);
                        }
                    }
                    else
                    {
                        // In the single-request mode, one reply fills the whole table. The start
                        // word is 0x4000, or 0x9C40 when flag is false.
                        var write = new byte[] { 0xF4, 0x01, CommunicationMCUID, 0x04, 0x40, 0x00, 0x02, 0x1C, 0x00, 0x00 };
                        if (!flag)
                        {
                            write[4] = 0x9c;
                            write[5] = 0x40;
                        }
                        CRC.CRC16(ref write);
                        var read = HID.Instance.Send(write);
                        if (read == null)
                            return null;

                        for (int i = 0; i < DoubleAzimuthResolution; i += 2)
                        {
                            distances[i / 2] = (read[6 + i] << 8 | read[7 + i]);
                        }
                    }
                }
                else
                {
                    // The base is 0x4000, except for FunctionalSafety firmware 7.0.0 or later,
                    // which uses 0x9C40.
                    int baseAddress = 0x4000;
                    if (Model.Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new System.Version("7.0.0")) >= 0)
                    {
                        baseAddress = 0x9C40;
                    }
                    byte[] bytes = new byte[DoubleAzimuthResolution];
                    int offset = 0;
                    //modbus一次命令只能获取100个点，故分多次获取
                    for (int i = 0; i < (AzimuthResolution / 100) + 1; i++)
                    {
                        // With AzimuthResolution = 540, the passes start at offsets 0, 100, 200,
                        // 300, 400 and 500. The first five read 100 registers each and the last
                        // reads 40, for 540/100 + 1 = 6 passes.
                        int address = baseAddress + offset;
                        int count = ((AzimuthResolution - offset) > 100) ? 100 : AzimuthResolution - offset;
                        byte[] read = null;
                        read = ICommunication.Read((byte)ModbusFunctionCode.广播码, (ushort)address, (ushort)count);
                        // A failed chunk is skipped rather than aborting, so its angles stay 0 in
                        // the result.
                        if (read != null)
                        {
                            // Read returns the data alone, from offset 0.
                            Array.Copy(read, 0, bytes, offset * 2, count * 2);
                        }
                        offset += 100;
                    }

                    // Each pair of bytes is joined high byte first, so 0x01 0x2C becomes 300.
                    for (int i = 0; i < DoubleAzimuthResolution; i += 2)
                    {
                        distances[i / 2] = bytes[i] << 8 | bytes[i + 1];
                    }
                }
                return distances;
            }
            catch
            {
                return null;
            }
        }

        private void DrawGraph(System.Windows.Point[] points)
        {
            // Nothing is drawn when DrawPolygons3 returns null.
            var outline = DrawPolygons3(points);
            if (outline == null)
                return;

            this.Dispatcher.Invoke((Action)delegate ()
            {
                // Replaces the previous real-time path with a new blue one at child index 223,
                // which keeps its stacking position among the canvas children. Insert throws if
                // the canvas holds fewer than 223 children.
                canvas.Children.Remove(RealTimeRegionPath);
                RealTimeRegionPath = DrawPath(outline, Brushes.Blue);
                canvas.Children.Insert(223, RealTimeRegionPath);
            });
        }

        /// <summary>
        /// 四舍五入函数 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="digit">保留小数点后几位</param>
        /// <returns></returns>
        public double Round(double value, int digit)
        {
            // Adds 0.5 at the scaled position and floors, so halves round toward positive
            // infinity. For example, 2.5 with digit 0 gives 3, but -2.5 gives -2. Zero returns at
            // once.
            if (value == 0)
                return 0;

            var scale = Math.Pow(10, digit);
            var shifted = (value * scale) + 0.5;
            return Math.Floor(shifted) / scale;
        }


        ///<summary>
        ///         将当前图像解析成 角度数 和 距离数
        ///</summary>
        ///<param name="region">当前区域</param>

        ///<returns>
        /// 返回一个double数组
        ///</returns>

        private double[] GetDataDouble(DrawRegion region)
        {
            // Builds a per-angle distance table from the shapes that DataToArrayList collects for
            // region.
            double[] distances = new double[AzimuthResolution];
            var shapes = DataToArrayList(region);
            foreach (var item in shapes)
            {
                foreach (var i in item.PolarCoordinatesList)
                {
                    //角度转换
                    double azimuth = Round(i.Q * 180 / Math.PI, 2);
                    // Drops azimuths in (225, 315] and below -44.5, and maps the rest onto 0–269.5
                    // degrees measured back from 225. For example, 0 maps to 225, 225 maps to 0,
                    // -44.5 maps to 269.5, and 316 maps to 269.
                    if (!(225 < azimuth && azimuth <= 315) && !(-44.5 > azimuth))
                    {
                        if (azimuth > 315)
                        {
                            azimuth = (225 - azimuth + 360);
                        }
                        else
                        {
                            azimuth = (225 - azimuth);
                        }
                        // RadarMode 1 uses quarter-degree steps, so 269.5 gives index 1078. Other
                        // modes use half-degree steps, so 269.5 gives 539. AzimuthResolution must
                        // exceed the largest index, or the write throws.
                        int idx;
                        if (RadarMode == 1)
                        {
                            idx = (int)(azimuth * 4);
                        }
                        else
                        {
                            idx = (int)(azimuth * 2);
                        }
                        // Shapes with Operation true raise an angle's distance to their radius.
                        // Shapes with Operation false can only lower it.
                        if (item.Operation)
                        {
                            distances[idx] = Math.Max(i.R, distances[idx]);
                        }
                        else
                        {
                            distances[idx] = Math.Min(i.R, distances[idx]);
                        }


                    }


                }
            }
            return distances;
        }

        /// <summary>
        /// 数据解析
        /// </summary>
        /// <param name="region">传入要解析的区域</param>
        /// <returns>返回 List<GraphicsAndOperations>类</returns>
        private List<GraphicsAndOperations> DataToArrayList(DrawRegion region)
        {
            // Replays Revocation in order, keeping only entries flagged with region. An entry with
            // a null ArrayList empties everything gathered so far. The result is therefore the
            // shapes added since the last such clear, in the order they were added.
            List<GraphicsAndOperations> shapes = new List<GraphicsAndOperations>();

            foreach (var item in Revocation)
            {
                if (item.Flag == region)
                {
                    if (item.ArrayList == null)
                    {
                        shapes.Clear();
                    }
                    else
                    {
                        foreach (GraphicsAndOperations graphicsAndOperations in item.ArrayList)
                        {
                            shapes.Add(graphicsAndOperations);
                        }
                    }
                }
            }
            return shapes;
        }

        ///<summary>
        ///         将当前区域组合好的量值组包成modbud协议的数据格式
        ///</summary>
        ///<param name="shapes">要输出的区域数据</param>
        /// <param name="drawRegion">要输出区域</param>
        ///<returns>
        /// 返回byte数组
        ///</returns>

        private byte[] GetByteArray(List<GraphicsAndOperations> shapes, DrawRegion drawRegion)
        {
            // Defaults to scale 1 and offset 0 for any region other than TotalArea, Region2 and
            // Region3. The text boxes hold percentages, so "90" gives 0.9. A box that cannot be
            // parsed throws out of Invoke and ends the method.
            double proportion = 1;
            Application.Current.Dispatcher.Invoke((Action)delegate ()
            {
                if (drawRegion == DrawRegion.TotalArea)
                {
                    proportion = double.Parse(TextBox2.Text) / 100;
                }
                else if (drawRegion == DrawRegion.Region2)
                {
                    proportion = double.Parse(TextBox1.Text) / 100;
                }
                else if (drawRegion == DrawRegion.Region3)
                {
                    proportion = double.Parse(TextBox5.Text) / 100;
                }

            });


            byte[] byteArr = new byte[DoubleAzimuthResolution];
            double[] distances = new double[AzimuthResolution];
            foreach (var item in shapes)
            {
                if (item.PolarCoordinatesList != null)
                    foreach (var i in item.PolarCoordinatesList)
                    {

                        //角度转换0.25
                        double azimuth = Round(i.Q * 180 / Math.PI, 2);
                        // Keeps the same azimuth window and mapping as GetDataDouble, written in
                        // terms of d = 225 - azimuth. It rejects d in [-90, 0) and d > 269.5, and
                        // wraps d < -90 by adding 360. For example, 320 gives -95 and then 265.
                        if ((!(225 - azimuth < 0) || !(225 - azimuth >= -90)) && !(225 - azimuth > 269.5))
                        {
                            if (225 - azimuth < -90)
                            {
                                azimuth = (225 - azimuth + 360);
                            }
                            else
                            {
                                azimuth = (225 - azimuth);
                            }

                            int idx;
                            if (RadarMode == 1)
                            {
                                idx = (int)(azimuth * 4);
                            }
                            else
                            {
                                idx = (int)(azimuth * 2);
                            }
                            // Combines overlapping shapes per angle in the same way as
                            // GetDataDouble: Operation true keeps the larger radius, and false
                            // keeps the smaller.
                            if (item.Operation)
                            {
                                distances[idx] = Math.Max(distances[idx], i.R);
                            }
                            else
                            {
                                distances[idx] = Math.Min(distances[idx], i.R);
                            }
                        }


                    }
            }
            double offset = 0;
            // The offset box value is divided by 40, the same factor the encoding below multiplies
            // by. A box value of 40 adds 1.0 to every distance, or 40 in encoded units.
            Application.Current.Dispatcher.Invoke((Action)delegate ()
            {
                if (drawRegion == DrawRegion.TotalArea)
                {
                    offset = double.Parse(TextBox4.Text) / 40;
                }
                else if (drawRegion == DrawRegion.Region2)
                {
                    offset = double.Parse(TextBox3.Text) / 40;
                }
                else if (drawRegion == DrawRegion.Region3)
                {
                    offset = double.Parse(TextBox6.Text) / 40;
                }

            });
            for (int i = 0; i < AzimuthResolution; i++)
            {
                // Scale, offset and clamping apply to every angle, including empty ones. For
                // example, 3.0 with "90" and "40" becomes 2.7 + 1.0 = 3.7, then is capped at
                // AdjustableDistance and floored at 0.
                distances[i] = distances[i] * proportion + offset;

                distances[i] = Math.Min(distances[i], AdjustableDistance);
                if (distances[i] < 0)
                    distances[i] = 0;
            }
            // Writes two bytes per angle, in angle order, into byteArr, which is
            // DoubleAzimuthResolution bytes long.
            int byteIndex = 0;
            for (int i = 0; i < distances.Length; i++)
            {
                // A zero distance leaves its pair as 0x00 0x00 and only advances the index.
                if (distances[i] == 0)
                {
                    byteIndex += 2;
                    continue;
                }
                // Encodes distance*40, truncated to int, high byte first. For example, 3.7 gives
                // 148, written as 0x00 0x94.
                byteArr[byteIndex++] = (byte)((int)(distances[i] * 40) >> 8);
                byteArr[byteIndex++] = (byte)(int)(distances[i] * 40);
            }
            return byteArr;
        }

        #endregion
    }
}

/*
 * Drives the rangefinder test screen. One command either polls live telemetry on a timer or reads
 * a batch of ranging records and summarises them, a second recomputes one outlier count on the
 * stored records, and a third reads voltage and AGC settings from the device. Each has two product
 * paths: LS01_SF_V2 goes through Communication.Read (or READAPD and READLDD for settings), while
 * the other path builds F4 01 frames addressed to RangingMCUID and parses replies whose data
 * begins at byte 6. Multi-byte values are big-endian, joined with shifts, then scaled by 10, 100
 * or 1000. The batch path leaves its filtered records in ResultStatistics for StatisticsCommand,
 * appends text to TestResults and ResultStatisticText, and then invokes RollAction.
 */
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MessageBox = IXRALIN.资源.MessageBox;

namespace IXRALIN.ViewModel
{
    internal partial class MainViewModel : NotificationObject
    {
        #region 测试参数
        /// <summary>
        /// Built once on first get and cached in testReadData. What it does depends on TestMode
        /// when it runs: modes 2 and 4 toggle periodic polling, mode 3 runs a blocking batch with a
        /// summary, and any other mode does nothing.
        /// </summary>
        public Common.BaseCommand TestReadData
        {
            get
            {
                if (testReadData == null)
                {
                    testReadData = new Common.BaseCommand((o) =>
                    {
                        if (TestMode == 2 || TestMode == 4)
                        {
                            // Running the command again while polling acts as a stop, and the next
                            // run starts polling again.
                            if (timer.Enabled)
                            {
                                timer.Stop();
                                return;
                            }
                            // A fresh timer for each start, so the Elapsed handlers do not pile up.
                            timer = new System.Timers.Timer(timer.Interval);
                            // The handler runs on a timer thread, not the UI thread, so each
                            // result line goes through the dispatcher before it touches
                            // TestResults; the telemetry properties themselves are set from the
                            // timer thread.
                            timer.Elapsed += new System.Timers.ElapsedEventHandler((sender, e) =>
                            {
                                if (LidarType == ProductTypeEnum.LS01_SF_V2)
                                {
                                    // Reads 0x11 = 17 sixteen-bit registers from 0x9470 with
                                    // function 0x04. The loop below treats byte 0 of the reply as
                                    // the first register, so reaching d[16] needs at least 34
                                    // bytes.
                                    byte[] reply = Communication.Read((byte)0x04, 0x9470, 0x0011);
                                    if (reply != null)
                                    {
                                        // Registers are big-endian and held as signed shorts, so a
                                        // raw 0xFF9C reads as -100, which is -10.0 after the
                                        // division by 10.
                                        short[] d = new short[reply.Length / 2];
                                        for (int i = 0; i < d.Length; i++)
                                        {
                                            d[i] = (short)(reply[i * 2] << 8 | reply[i * 2 + 1]);
                                        }
                                        LDD_Temp = d[0] / 10d;
                                        LDD_V = d[1] / 10d;
                                        LDD_HV_Obj = d[2] / 10d;
                                        APD_Temp = d[3] / 10d;
                                        APD_V = d[4] / 10d;
                                        APD_HV_Obj = d[5] / 10d;
                                        Echo_Intensity_ADC = d[6];
                                        Echo_GP22_STAT = d[7];
                                        // These 32-bit values span two registers, high word first.
                                        // The ushort casts stop sign extension: d[8]=1 and d[9]=-1
                                        // (0xFFFF) give 0x0001FFFF = 131071 rather than -1.
                                        TOF = (ushort)d[8] << 16 | (ushort)d[9];
                                        Echo_GP22_STAT_PulseWidth = d[10];
                                        Echo_Pulse_Width_Time = (ushort)d[11] << 16 | (ushort)d[12];
                                        Rraw = d[13];
                                        Deviation = (ushort)d[14] << 16 | (ushort)d[15];
                                        Rtrue = d[16];
                                        string s = $"LDD温度={LDD_Temp}℃, 偏压={LDD_V}V, 目标偏压{LDD_HV_Obj}V, APD温度={APD_Temp}℃, 偏压={APD_V}V, 目标偏压{APD_HV_Obj}V, TOF状态值={Echo_GP22_STAT}, TOF值={TOF}ps,PulseWidth状态值={Echo_GP22_STAT_PulseWidth}, 回波脉宽时间={Echo_Pulse_Width_Time}ps, 测距原始值={Rraw}mm, 测距偏差={Deviation}mm, 真实距离{Rtrue}mm\n";
                                        // Invoke blocks this timer thread until the UI has added
                                        // the line and run RollAction.
                                        Application.Current?.Dispatcher.Invoke(new Action(() => { TestResults.Add(s); RollAction?.Invoke(); }));
                                    }
                                }
                                else
                                {
                                    // Asks RangingMCUID, with function 0x04, for 0x000D = 13
                                    // registers starting at 0x5000. The two trailing zero bytes
                                    // are the slots CRC.CRC16 receives by reference before the
                                    // frame is sent.
                                    byte[] request = new byte[] { 0xF4, 0x01, RangingMCUID, 0x04, 0x50, 0x00, 0x00, 0x0d, 0x00, 0x00 };
                                    CRC.CRC16(ref request);
                                    byte[] reply = Communication.WriteTest(request);
                                    if (reply != null)
                                    {
                                        // The 13 registers arrive as 26 bytes at offsets 6 through
                                        // 31. Temperatures are 4-byte values in hundredths, e.g.
                                        // 0x00000A28 = 2600 gives 26.00, and voltages are 2-byte
                                        // hundredths.
                                        LDD_Temp = (reply[6] << 24 | reply[7] << 16 | reply[8] << 8 | reply[9]) / 100d;
                                        LDD_V = (reply[10] << 8 | reply[11]) / 100d;
                                        APD_Temp = (reply[12] << 24 | reply[13] << 16 | reply[14] << 8 | reply[15]) / 100d;
                                        APD_V = (reply[16] << 8 | reply[17]) / 100d;
                                        AGC_Feedback_ADC = reply[18] << 8 | reply[19];
                                        AGC_DA = reply[20] << 8 | reply[21];
                                        AGC = reply[22] << 8 | reply[23];
                                        // STAT is kept as hex text; X2 pads to at least two
                                        // digits, so 0x49 shows as 49 and 0x208 as 208.
                                        STAT = (reply[24] << 8 | reply[25]).ToString("X2");
                                        // Four bytes divided by 1000 and shown in metres, while
                                        // FitDistance stays an integer shown in millimetres.
                                        Distance = (reply[26] << 24 | reply[27] << 16 | reply[28] << 8 | reply[29]) / 1000d;
                                        FitDistance = (reply[30] << 8 | reply[31]);

                                        string s = $"LDD温度={LDD_Temp}℃, LDD_V={LDD_V}V, APD温度={APD_Temp}℃, APD_V={APD_V}V, Feedback={AGC_Feedback_ADC}, AGC_DA={AGC_DA}, AGC={AGC}dB, STAT=0x{STAT}, D={Distance}m, FD={FitDistance}mm\n";
                                        Application.Current?.Dispatcher.Invoke(new Action(() => { TestResults.Add(s); RollAction?.Invoke(); }));
                                    }
                                }
                            });
                            timer.Start();
                        }
                        else if (TestMode == 3)
                        {
                        
                            // A synchronous batch of Frequency reads. Unlike the timer path,
                            // results are added to TestResults directly, without the dispatcher.
                            if (LidarType == ProductTypeEnum.LS01_SF_V2)
                            {
                                // Cleared here but not refilled in this branch, so
                                // StatisticsCommand warns after a V2 batch.
                                ResultStatistics.Clear();
                                int validCount = 0;
                                int pulseWidthTimeSum = 0;
                                int rrawSum = 0;
                                int rtrueSum = 0;
                                for (int i = 0; i < Frequency; i++)
                                {
                                    // A null reply is skipped without notice and is not counted in
                                    // validCount, so fewer than Frequency samples may be averaged.
                                    byte[] reply = Communication.Read((byte)0x04, 0x9470, 0x0011);
                                    if (reply != null)
                                    {
                                        // Here the registers are unsigned, so the 32-bit pulse
                                        // width time is joined without sign extension.
                                        ushort[] d = new ushort[reply.Length / 2];
                                        for (int j = 0; j < d.Length; j++)
                                        {
                                            d[j] = (ushort)(reply[j * 2] << 8 | reply[j * 2 + 1]);
                                        }
                                        Echo_GP22_STAT = d[7];
                                        Echo_GP22_STAT_PulseWidth = d[10];
                                        Echo_Pulse_Width_Time = d[11] << 16 | d[12];
                                        Rraw = d[13];
                                        Rtrue = d[16];
                                        // A sample enters the sums only when both the TOF status
                                        // and the pulse-width status equal 0x49.
                                        if (Echo_GP22_STAT == 0x49 && Echo_GP22_STAT_PulseWidth == 0x49)
                                        {
                                            validCount++;
                                            pulseWidthTimeSum += Echo_Pulse_Width_Time;
                                            rrawSum += Rraw;
                                            rtrueSum += Rtrue;
                                        }
                                    }
                                }
                                if (validCount != 0)
                                {
                                    // The means use integer division and truncate, e.g. Rraw 1000
                                    // and 1003 average to 1001. When no sample passes, no line is
                                    // added.
                                    string s = $"有效数据总数=" + validCount.ToString() + "，回波脉宽时间均值=" + (pulseWidthTimeSum / validCount).ToString() + "ps, 测距原始值均值=" + (rrawSum / validCount).ToString() + "mm, 真实距离均值=" + (rtrueSum / validCount).ToString() + "mm\n";
                                    TestResults.Add(s);

                                }
                                RollAction?.Invoke();
                            }
                            else
                            {
                                ResultStatistics.Clear();
                                // Each batch yields 100 records, so Frequency 250 gives two
                                // batches and 200 records, and any Frequency below 100 gives none.
                                for (int i = 0; i < Frequency / 100; i++)
                                {
                                    ushort firstRegister = 0x5100;
                                    byte[] allData = new byte[200 * 5];
                                    // Five reads of 0x64 = 100 registers each, at 0x5100, 0x5164,
                                    // 0x51C8, 0x522C and 0x5290, fill the 1000-byte buffer back to
                                    // back.
                                    for (int j = 0; j < 5; j++)
                                    {
                                        byte[] request = new byte[] { 0xF4, 0x01, RangingMCUID, 0x04, (byte)((firstRegister + (j * 100)) >> 8), (byte)(firstRegister + (j * 100)), 0x00, 0x64, 0x00, 0x00 };
                                        CRC.CRC16(ref request);
                                        byte[] reply = Communication.WriteTest(request);
                                        if (reply == null)
                                        {
                                            // The first failed block ends the whole command.
                                            // Records from earlier batches stay in
                                            // ResultStatistics, and no summary is written.
                                            MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                                            return;
                                        }
                                        // Drops the 6-byte header and the last 2 bytes; a
                                        // 100-register reply is 208 bytes, which leaves exactly
                                        // 200 bytes to copy at offset j*200.
                                        Array.Copy(reply, 6, allData, j * 200, reply.Length - 8);
                                    }


                                    if (allData != null)
                                    {
                                        string s = "";
                                        // k runs 0, 10, ..., 990, which splits the buffer into 100
                                        // records of 10 bytes: status (2), AGC setting in tenths
                                        // (2), raw distance (4) and fitted distance (2).
                                        for (int k = 0; k < 991; k += 10)
                                        {
                                            // SetAgc uses integer division, so a raw 125 becomes
                                            // 12.
                                            ResultStatistics.Add(new ResultStatistic() { Stat = allData[k] << 8 | allData[k + 1], SetAgc = (allData[k + 2] << 8 | allData[k + 3]) / 10, RawDistance = allData[k + 4] << 24 | allData[k + 5] << 16 | allData[k + 6] << 8 | allData[k + 7], FitDistance = allData[k + 8] << 8 | allData[k + 9] });
                                            s += $"STAT=0x{(allData[k] << 8 | allData[k + 1]).ToString("X2")},SetAGC={(allData[k + 2] << 8 | allData[k + 3]) / 10},D={allData[k + 4] << 24 | allData[k + 5] << 16 | allData[k + 6] << 8 | allData[k + 7]},FD={allData[k + 8] << 8 | allData[k + 9]}\n";
                                        }
                                        // One TestResults entry per batch, holding 100 lines.
                                        TestResults.Add(s);
                                    }

                                }
                                string summary = "";
                                summary += $"测距总频次={Frequency}\n";
                                // The records as read, before the filter below, for the 0x208
                                // and 65535 counts.
                                var allStatistics = ResultStatistics;
                                // Example: ActualDistance 5000 and MaxDeviation 100 keep records
                                // with status 0x49, a raw distance other than 65535 and a fitted
                                // distance from 4900 to 5100 inclusive. The property now holds the
                                // filtered list, which StatisticsCommand uses later.
                                ResultStatistics = ResultStatistics.Where(item => item.Stat == 0x49 && item.RawDistance != 65535 && Math.Abs(item.FitDistance - ActualDistance) <= MaxDeviation).ToList();//测距结果为0x49 且拟合距离与实际距离之差小于MaxDeviation
                                if (ResultStatistics.Count == 0)
                                {
                                    // Returns before anything is appended to ResultStatisticText
                                    // and leaves ResultStatistics empty.
                                    MessageBox.Show("无有效数据");
                                    return;
                                }
                                var fdMean = ResultStatistics.Average(item => item.FitDistance);
                                double fdSquaredDeviationSum = ResultStatistics.Sum(item => Math.Pow(item.FitDistance - fdMean, 2));
                                // Example: fitted values 1000 and 1002 give mean 1001 and a
                                // squared-deviation sum of 2, so the population figure is
                                // sqrt(2/2) = 1 and the sample figure is sqrt(2/1) ≈ 1.41.
                                double fdPopulationStdDev = Math.Sqrt(fdSquaredDeviationSum / ResultStatistics.Count);//#2.计算标准差，总体样本标准差
                                // With one sample fdSquaredDeviationSum is 0 and Count-1 is 0, so this evaluates
                                // to NaN.
                                double fdSampleStdDev = Math.Sqrt(fdSquaredDeviationSum / (ResultStatistics.Count - 1));//小样本标准差                   
                                summary += $"有效数据总数(STAT=0x49,D!=65535):{ResultStatistics.Count()}次\n";
                                // RawDistance is in millimetres; the second figure is the same mean in
                                // metres.
                                summary += $"原始数据均值:{Round(ResultStatistics.Average(item => item.RawDistance), 2)}mm({Round(ResultStatistics.Average(item => item.RawDistance) / 1000, 3)}m)\n";
                                summary += $"拟合数据均值:{Round(ResultStatistics.Average(item => item.FitDistance), 2)}mm\n";
                                summary += $"拟合数据标准差(总体):{Round(fdPopulationStdDev, 2)}mm\n";
                                summary += $"拟合数据标准差(样本):{Round(fdSampleStdDev, 2)}mm\n";
                                summary += $"拟合数据最大值:{ResultStatistics.Max(item => item.FitDistance)}mm\n";
                                summary += $"拟合数据最小值:{ResultStatistics.Min(item => item.FitDistance)}mm\n";
                                summary += $"拟合数据极差:{ResultStatistics.Max(item => item.FitDistance) - ResultStatistics.Min(item => item.FitDistance)}mm\n";
                                summary += $"拟合数据均值与实际距离之差:{Round(ResultStatistics.Average(item => item.FitDistance) - ActualDistance, 2)}mm\n";
                                // Both interval ends are inclusive, and the share is taken over
                                // the filtered count.
                                int number = ResultStatistics.Where(item => item.FitDistance >= FitIntervalA && item.FitDistance <= FitIntervalB).Count();
                                summary += $"拟合数据处于区间[{FitIntervalA}-{FitIntervalB}]之间的数据个数"
                                  + $"{number},占比{Round((double)number / ResultStatistics.Count(), 3)}\n";
                                // The 50 mm threshold is fixed, unlike the ResidualDeviation
                                // threshold below.
                                number = ResultStatistics.Where(item => Math.Abs(item.FitDistance - ActualDistance) > 50).Count();
                                summary += $"拟合数据与实际距离之差超过50mm的数据个数:{number}," +
                                     $"占比{Round((double)number / ResultStatistics.Count(), 3)}  \n";

                                // Counts records strictly farther than ResidualDeviation from the
                                // filtered mean; StatisticsCommand repeats this count on demand.
                                number = ResultStatistics.Where(item => Math.Abs(item.FitDistance - fdMean) > ResidualDeviation).Count();
                                summary += $"拟合数据与拟合数据均值之差超过{ResidualDeviation}mm的数据个数:{number}," +
                                    $"占比{Round((double)number / ResultStatistics.Count(), 3)} \n";

                                // Three-point moving average of consecutive fitted values; FitDistance is
                                // a double, so the mean keeps its fraction, e.g. 1000, 1001 and 1001
                                // give 1000.67.
                                List<double> maList = new List<double>();
                                for (int i = 0; i < ResultStatistics.Count() - 2; i++)
                                {
                                    maList.Add((ResultStatistics[i].FitDistance + ResultStatistics[i + 1].FitDistance + ResultStatistics[i + 2].FitDistance) / 3);
                                }
                                // Fewer than three records give no window, so no moving-average
                                // lines.
                                if (maList.Count > 0)
                                {
                                    summary += $"拟合数据移动平均最大值:{Round(maList.Max(), 2)}mm\n";
                                    summary += $"拟合数据移动平均最小值:{Round(maList.Min(), 2)}mm\n";
                                }

                                // These two counts use allStatistics, so the 0x208 and 65535
                                // records that the filter removed are counted against every record
                                // read.
                                number = allStatistics.Where(item => item.Stat == 0x208).Count();
                                summary += $"测距状态为0x208的频次={number}," +
                                      $"占比{Round((double)number / allStatistics.Count(), 3)} \n";

                                number = allStatistics.Where(item => item.RawDistance == 65535).Count();
                                summary += $"测距原始数据为65535的频次={number}," +
                                    $"占比{Round((double)number / allStatistics.Count(), 3)} \n";

                                number = ResultStatistics.Where(item => item.FitDistance < 0).Count();
                                summary += $"拟合数据低于数据0的数据的频次={number}," +
                                    $"占比{Round((double)number / ResultStatistics.Count(), 3)}\n";

                                number = ResultStatistics.Where(item => item.FitDistance < 2000).Count();
                                summary += $"拟合数据低于数据2000的数据的频次={number}," +
                                    $"占比{Round((double)number / ResultStatistics.Count(), 3)}\n";

                                // Samples AGC at the first, middle and last positions: 5 records
                                // give indices 0, 2 and 4, and one record gives index 0 three
                                // times.
                                summary += $"本次测距实际距离={ActualDistance}，抽样AGC" +
                                    $"({ResultStatistics[0].SetAgc},{ResultStatistics[ResultStatistics.Count / 2].SetAgc}," +
                                    $"{ResultStatistics[ResultStatistics.Count - 1].SetAgc})\n";//取前，中，后样本点AGC的值

                                // Appends, so summaries from successive runs pile up in the text.
                                ResultStatisticText += summary;
                            }
                            // Runs for both product branches of mode 3, so the V2 branch has
                            // already invoked it once.
                            RollAction?.Invoke();
                        }                   
                    });
                }
                return testReadData;
            }
        }
        /// <summary>
        /// The setter raises change notification, so each += on this property refreshes the bound
        /// view.
        /// </summary>
        public string ResultStatisticText { get { return resultStatisticText; } set { resultStatisticText = value; RaisePropertyChanged("ResultStatisticText"); } } 
        /// <summary>
        /// Compared against FitDistance in millimetres, both in the filter and in the summary's
        /// mean difference.
        /// </summary>
        public int ActualDistance { get { return actualDistance; } set { actualDistance = value; RaisePropertyChanged("ActualDistance"); } }
        public int MaxDeviation { get { return maxDeviation; } set { maxDeviation = value; RaisePropertyChanged("MaxDeviation"); } }
        public int MaWindow { get { return maWindow; } set { maWindow = value; RaisePropertyChanged("MaWindow"); } }
        public int FitIntervalA { get { return fitIntervalA; } set { fitIntervalA = value; RaisePropertyChanged("FitIntervalA"); } }
        public int FitIntervalB { get { return fitIntervalB; } set { fitIntervalB = value; RaisePropertyChanged("FitIntervalB"); } }
        public int ResidualDeviation { get { return residualDeviation; } set { residualDeviation = value; RaisePropertyChanged("ResidualDeviation"); } }//均值与提出差多少

        /// <summary>
        /// Recomputes the residual count with the current ResidualDeviation on the stored, already
        /// filtered records, without reading the device again.
        /// </summary>
        public BaseCommand StatisticsCommand
        {
            get
            {
                if (statisticsCommand == null)
                {
                    statisticsCommand = new BaseCommand((o) =>
                    {
                        // ResultStatistics is empty before any batch run, after a V2 batch and
                        // after a run whose filter kept nothing.
                        if (ResultStatistics.Count == 0) { MessageBox.Warning("请先读数据"); return; }
                        var fdMean = ResultStatistics.Average(item => item.FitDistance);        

                        // number is a double, so the division below is not integer division; e.g.
                        // 12 of 200 gives 0.06 and a reverse share of 0.94.
                        double number = ResultStatistics.Where(item => Math.Abs(item.FitDistance - fdMean) > ResidualDeviation).Count();
                        double proportion = Round(number / ResultStatistics.Count(), 3);
                        ResultStatisticText += $"拟合数据与拟合数据均值之差超过{ResidualDeviation}mm的数据个数:{number}," +
                            $"占比{proportion},反向占比{1-proportion} \n";

                        RollAction?.Invoke();
                    });
                }
                return statisticsCommand;
            }
        }
        public BaseCommand ReadAllData
        {
            get
            {
                if (readAllData == null)
                {
                    readAllData = new BaseCommand((o) =>
                    {
                        if (LidarType == ProductTypeEnum.LS01_SF_V2)
                        {
                            // && short-circuits, so READLDD is not called when READAPD fails, and
                            // either failure shows the same warning.
                            if (READAPD() && READLDD())
                            {
                                MessageBox.Success(Application.Current.FindResource("ReadOK"));
                            }
                            else
                            {
                                MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                            }
                        }
                        else
                        {
                            // Hex-text frames with function 0x03; after the register address come
                            // two bytes of register count, here one register at 0x3708.
                            var request = "F4 01 " + RangingMCUID.ToString("X2") + " 03 37 08 00 01";
                            var reply = Receive(request);
                            // Each of the five reads stops the command on a null reply, and
                            // properties set by earlier reads keep their new values.
                            if (reply == null)
                            {
                                MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                                return;
                            }
                            // Stored as the device value minus one, so 1 becomes 0.
                            APD_V_Adjust_Mode = (reply[6] << 8 | reply[7]) - 1;

                            request = "F4 01 " + RangingMCUID.ToString("X2") + " 03 37 6F 00 02";
                            reply = Receive(request);
                            if (reply == null)
                            {
                                MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                                return;
                            }
                            // Two registers from 0x376F: the fixed value at bytes 6–7, then the
                            // switch at bytes 8–9.
                            APD_V_FixValue = (reply[6] << 8 | reply[7]);
                            APD_V_Switch = (reply[8] << 8 | reply[9]);

                            request = "F4 01 " + RangingMCUID.ToString("X2") + " 03 38 08 00 01";
                            reply = Receive(request);
                            if (reply == null)
                            {
                                MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                                return;
                            }
                            LDD_V_Adjust_Mode = (reply[6] << 8 | reply[7]) - 1;

                            request = "F4 01 " + RangingMCUID.ToString("X2") + " 03 38 6F 00 02";
                            reply = Receive(request);
                            if (reply == null)
                            {
                                MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                                return;
                            }
                            LDD_V_FixValue = (reply[6] << 8 | reply[7]);
                            LDD_V_Switch = (reply[8] << 8 | reply[9]);

                            // Nine registers from 0x3900 fill bytes 6–23; the values taken are
                            // registers 0, 1, 2, 5, 7 and 8, at bytes 6, 8, 10, 16, 20 and 22.
                            request = "F4 01 " + RangingMCUID.ToString("X2") + " 03 39 00 00 09";
                            reply = Receive(request);
                            if (reply == null)
                            {
                                MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                                return;
                            }
                            AGC_Adjust_Mode = (reply[6] << 8 | reply[7]) - 1;
                            // Tenths here and hundredths for VMAG and CFD: a raw 125 gives 12.5,
                            // and a raw 1234 gives 12.34.
                            AGC_V_Left = (reply[8] << 8 | reply[9]) / 10d;
                            AGC_V_Right = (reply[10] << 8 | reply[11]) / 10d;
                            AGC_Value = reply[16] << 8 | reply[17];
                            VMAG_Value = (reply[20] << 8 | reply[21]) / 100d;
                            CFD_Value = (reply[22] << 8 | reply[23]) / 100d;


                            MessageBox.Success(Application.Current.FindResource("ReadOK"));
                        }
                    });
                }
                return readAllData;
            }
        }
        #endregion
    }
}

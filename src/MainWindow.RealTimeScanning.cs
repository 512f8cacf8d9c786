/*
 * Polls the lidar for range scans while real-time monitoring is on. It turns each scan into canvas
 * outlines, a logged block of distances and per-zone object lists. Button_Click starts a
 * background task that loops until IsMonitoringRead is cleared (by CloseRealTimeScanning) or a
 * newer run begins. Each pass reads the running status for the lidar type, then either calls
 * Connection over HID or reads the scan in 100-point blocks through ReadConnection, which hands a
 * complete buffer to RealTimeRead for drawing. ReadRangingData fetches a scan over HID, lists
 * angles near the zone boundaries and gives the buffer to CalculateData, which groups the beams
 * inside each zone into objects.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using IXRALIN.资源;
using Application = System.Windows.Application;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using ComboBox = System.Windows.Controls.ComboBox;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBox = System.Windows.MessageBox;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;
using VerticalAlignment = System.Windows.VerticalAlignment;
using IXRALIN.Model;
using IXRALIN.Tool;
using IXRALIN.ViewModel;
using IXRALIN.ViewModel.Common;

namespace IXRALIN
{
    /// <summary>
    /// 主界面
    /// </summary>
    public partial class MainWindow 
    {
        /// <summary>
        /// Splits one scan into objects per zone, filling DangerDataList from Region1 and
        /// WarningDataList1 and WarningDataList2 from Region2 and Region3. Example with a boundary
        /// of 1000 on every beam and distances 500, 700, 1200, 65528, 800: 500 and 700 form object
        /// 1 (min 500, max 700, mean 600), 1200 closes it, 65528 is skipped and 800 forms object 2,
        /// closed after the loop.
        /// </summary>
        private void CalculateData(double[] doubles)
        {
            // One boundary distance per beam; doubles is indexed against these arrays, so it must
            // hold no more than AzimuthResolution entries.
            double[] boundary1 = new double[AzimuthResolution];
            double[] boundary2 = new double[AzimuthResolution];
            double[] boundary3 = new double[AzimuthResolution];
            // Once monitoring has stopped, the lists keep their last contents and nothing is
            // recomputed.
            if (!IsMonitoringRead)
            {
                return;
            }

            // The zone boundaries are rebuilt from DrawRegion on every call, so edits to a region
            // apply from the next scan.
            var region1Bytes = GetByteArray(DataToArrayList(DrawRegion.Region1), DrawRegion.Region1);
            var region2Bytes = GetByteArray(DataToArrayList(DrawRegion.Region2), DrawRegion.Region2);
            var region3Bytes = GetByteArray(DataToArrayList(DrawRegion.Region3), DrawRegion.Region3);
            // Each pair of bytes is one big-endian 16-bit boundary value: bytes 0x03 and 0xE8 give
            // 1000.
            for (int i = 0; i < DoubleAzimuthResolution - 1; i += 2)
            {
                boundary1[i / 2] = (region1Bytes[i] << 8) | (region1Bytes[1 + i]);
                boundary2[i / 2] = (region2Bytes[i] << 8) | region2Bytes[1 + i];
                boundary3[i / 2] = (region3Bytes[i] << 8) | region3Bytes[1 + i];
            }

            // Each zone keeps its own run state. Min starts at int.MaxValue and Max at -1, so the
            // first beam of a run sets both.
            double Min = int.MaxValue;
            double Max = -1;
            double SUM = 0;
            double Count = 0;
            double Count1 = 0;
            double Count2 = 0;
            double Min1 = int.MaxValue;
            double Max1 = -1;
            double SUM1 = 0;
            double Min2 = int.MaxValue;
            double Max2 = -1;
            double SUM2 = 0;
            int ObjectNum1 = 0;
            int ObjectNum2 = 0;
            int ObjectNum3 = 0;
            // Clearing and refilling happen in one synchronous call on the UI thread, so no other
            // UI work runs between the clear and the last Add. If there is no Application, nothing
            // is computed.
            Application.Current?.Dispatcher.Invoke(
                new Action(() =>
                {
                    DangerDataList.Clear();
                    WarningDataList1.Clear();
                    WarningDataList2.Clear();
                    for (int a = 0; a < doubles.Length; a++)
                    {
                        // A beam reading 65528 is skipped entirely: it neither extends nor closes
                        // a run, so beams on both sides of it can join one object.
                        if (doubles[a]!=65528)
                        {
                            // Consecutive beams below the boundary form one object. The first beam
                            // at or beyond the boundary closes the run and records min, max and
                            // the mean rounded to two places; a run still open at the last beam
                            // is closed after the loop. Objects are numbered from 1 separately
                            // per zone.
                            if (doubles[a] < boundary1[a])  
                            {
                                Count++;
                                SUM += doubles[a];
                                Min = Math.Min(Min, doubles[a]);
                                Max = Math.Max(Max, doubles[a]);
                            }
                            else if (Count != 0)
                            {
                                DangerDataList.Add(new ObjectInformation(++ObjectNum1,Min,Max,Round(SUM/Count,2)));
                                Min = int.MaxValue;
                                Max = -1;
                                SUM = 0;
                                Count = 0;
                            }

                            if (doubles[a] < boundary2[a])
                            {
                                Count1++;
                                SUM1 += doubles[a];
                                Min1 = Math.Min(Min1, doubles[a]);
                                Max1 = Math.Max(Max1, doubles[a]);
                            }
                            else if(Count1 != 0)
                            {
                                WarningDataList1.Add(new ObjectInformation(++ObjectNum2, Min1, Max1, Round(SUM1 / Count1, 2)));
                                Min1 = int.MaxValue;
                                Max1 = -1;
                                SUM1 = 0;
                                Count1 = 0;
                            }

                            if (doubles[a] < boundary3[a])
                            {
                                Count2++;
                                SUM2 += doubles[a];
                                Min2 = Math.Min(Min2, doubles[a]);
                                Max2 = Math.Max(Max2, doubles[a]);
                            }
                            else if (Count2 != 0)
                            {
                                WarningDataList2.Add(new ObjectInformation(++ObjectNum3, Min2, Max2, Round(SUM2 / Count2, 2)));
                                Min2 = int.MaxValue;
                                Max2 = -1;
                                SUM2 = 0;
                                Count2 = 0;
                            }
                        }
                    }
                    // Closes runs that reach the last beam, which no later beam could end.
                    if (Count != 0)
                        DangerDataList.Add(new ObjectInformation(++ObjectNum1, Min, Max, Round(SUM / Count, 2)));
                    if (Count1 != 0)
                        WarningDataList1.Add(new ObjectInformation(++ObjectNum2, Min1, Max1, Round(SUM1 / Count1, 2)));
                    if (Count2 != 0)
                        WarningDataList2.Add(new ObjectInformation(++ObjectNum3, Min2, Max2, Round(SUM2 / Count2, 2)));
                }));
        }

        /// <summary>
        /// 实时轮询
        /// </summary>
        /// <param name="zeroCalibration">校零模式</param>
        private void ReadConnection(bool zeroCalibration)
        {
            // Any exception drops the whole frame silently; the scan loop simply calls again on
            // its next pass.
            try
            {
                byte[] dataBuffer = new byte[DoubleAzimuthResolution];
                int address = 0;
                // Start register of the scan. RadarMode 1 or zero calibration select 40000. The
                // LS01_SF_V2 check comes last, so 33000 wins for that type even in those modes.
                int StartAddress = 16384;
                if (RadarMode == 1)
                {
                    StartAddress = 40000;
                }

                if (zeroCalibration)
                {
                    StartAddress = 40000;
                }
                if (Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
                {
                    StartAddress = 33000;
                }
                // AzimuthResolution / 100 + 1 passes. For 541 beams that is 6 passes: five blocks
                // of 100 at offsets 0 to 400, then 41 points at offset 500, after which the offset
                // is 600.
                for (int a = 0; a < AzimuthResolution / 100 + 1; a++)
                {
                    var blockAddress = StartAddress + address;
                    var numOfPoints = AzimuthResolution - address > 100
                        ? 100
                        : AzimuthResolution - address;

                    // If a block read returns null, the offset is not advanced, so the next pass
                    // retries the same block. The pass count is fixed, so a block that keeps
                    // failing leaves zeros at the end of the buffer, and that frame is not
                    // drawn.
                    var bytes = ICommunication.Read(4, (ushort) blockAddress, (ushort) numOfPoints);
                    if (bytes != null)
                    {
                        // Each point is two bytes, so block data lands at byte offset address * 2.
                        // The offset always steps by a full 100, even after a shorter last block.
                        Array.Copy(bytes, 0, dataBuffer, address * 2, numOfPoints * 2);
                        
                        address += 100;
                    }

                }

                // This is reached only when every block succeeded within the fixed pass count, so
                // a partial buffer is never handed to RealTimeRead.
                if (address >= AzimuthResolution)
                    RealTimeRead(dataBuffer);
            }
            catch (Exception)
            {
                // ignored
            }
        }



        /// <summary>
        /// 当前上位机通讯方式
        /// </summary>
        /// <returns>通讯方式</returns>
        private int GetCommunicationType()
        {
            // The selected index of the Type selector is used directly as the communication type
            // number.
            return Type.SelectedIndex;
        }

        /// <summary>
        /// 实时数据
        /// </summary>
        /// <param name="bytes">byte[] 范围数组</param>
        private  void RealTimeRead(byte[] bytes)
        {
            try
            {
                
                
                // Decodes the buffer as big-endian 16-bit distances, one per beam.
                var distances = new double[AzimuthResolution];
                for (int a = 0; a < DoubleAzimuthResolution; a += 2)
                {
                    distances[a / 2] = (bytes[a] << 8) + bytes[a + 1];
                }

                string rangingLog = string.Empty;
                int n = 0;
                // Angles map to beam indexes at two beams per degree, offset by 90: LeftAngle -45
                // gives index 0 and RightAngle 0 gives index 90. Only this angle window is logged.
                for (int index = (int)(LeftAngle*2+ 90);
                    index <= (int) (RightAngle*2+ 90);
                    index++)
                {
                    // Each distance is padded to six characters, and a line break follows every
                    // 40th value. Number formatting follows the calling thread's culture, which
                    // the scan task sets to invariant.
                    rangingLog += distances[index].ToString().PadRight(6);
                    if ((n + 1) % 40 == 0 && n != 0)
                    {
                        rangingLog += "\n";
                    }

                    n++;
                }
                ReadAndWritetxt.Instance.Info ("测距数据：\n" + rangingLog + "\n_______________________________________________________________________________________________________________________\n\n");
                var point = new Point[AzimuthResolution];

                for (int a = 0; a < distances.Length; a++)
                {
                    // Distance is divided by 1000 and multiplied by 25 to get canvas length, so
                    // 2000 becomes 50. If StepSize is 0.5, beam 0 points at 225 degrees and beam
                    // 90 at 180 degrees.
                    point[a] = Conversion.ConvertPolarToCartesian(distances[a]/1000*25,Math.PI*((225-StepSize*a)/180f));
                }
                // If either outline cannot be built, the frame is dropped and the previous paths
                // stay on the canvas.
                var dataCollection = DrawPolygon(point);
                if (dataCollection == null)
                    return;
                var data = DrawPolygons3(point);
                if (data == null)
                    return;

                // Canvas changes must run on the UI thread, while this method runs on the scan
                // task.
                Application.Current?.Dispatcher.Invoke(new Action(() =>
                {
                    
                    // The old path is removed before its replacement is added, so only one region
                    // path and one anomaly path exist at a time.
                    canvas.Children.Remove(RealTimeRegionPath);

                    RealTimeRegionPath = DrawPath(data, Brushes.Blue);
                    // Inserting at fixed positions 223 and 224 keeps the paths at the same depth
                    // among the canvas children each frame. The canvas needs at least 223 other
                    // children for this insert to succeed.
                    canvas.Children.Insert(223, RealTimeRegionPath);
            

                    canvas.Children.Remove(AnomalyPath);
                    AnomalyPath = DrawPath(dataCollection, Brushes.Green);
                    canvas.Children.Insert(224, AnomalyPath);
                }));
            
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// The most recently created scan task; a new start waits for it before polling.
        /// </summary>
        private Task realTimeScan;
        /// <summary>
        /// Run counter. Each start increments it, and a loop keeps polling only while it still
        /// equals the value taken at that loop's start.
        /// </summary>
        private int realTimeRun;

        /// <summary>
        /// 开始\结束实时监控
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggles monitoring: the first branch starts a scan task and the else branch stops
            // it.
            if (!MainVM.RealTimeScanning)
            {
                MainVM.RealTimeScanning = true;
                if (RealTimeButtonRight.Visibility == Visibility.Hidden)
                {
                    RealTimeButtonLeft.Visibility = Visibility.Visible;
                }
                bool zeroCalibration = false;
                // An indeterminate (null) FitType counts as unchecked, so zero calibration is used
                // only when the box is checked.
                if (FitType.IsChecked!=null)
                {
                    if ((bool) FitType.IsChecked)
                    {
                        zeroCalibration = true;
                    }
                }

                // Buttons 2 and 4 stay disabled while scanning; CloseRealTimeScanning enables them
                // again.
                MainVM.Button4IsEnable = false;
                MainVM.Button2IsEnable = false;
                
                button1.SetResourceReference(ContentProperty, "StopReading");
                MainVM.IsRealTimeModel = true;
                Evaluation.Content = "结束评估";
                // This flag keeps the loop and CalculateData running; CloseRealTimeScanning clears
                // it.
                IsMonitoringRead = true;
                
                // Zone 1 and 2 boundaries are fixed here for the whole run and used by
                // ReadRangingData's angle listing. Region2's bytes are read with Region1's
                // indexes, so they must be at least as long.
                var region1Bytes = GetByteArray(DataToArrayList(DrawRegion.Region1), DrawRegion.Region1);
                var region2Bytes = GetByteArray(DataToArrayList(DrawRegion.Region2), DrawRegion.Region2);
                region1Boundary = new double[region1Bytes.Length / 2];
                region2Boundary = new double[region2Bytes.Length / 2];
                for (int i = 0; i < region1Bytes.Length; i+=2)
                {
                    region1Boundary[i / 2] = (region1Bytes[i] << 8) | region1Bytes[i + 1];
                    region2Boundary[i / 2] = (region2Bytes[i] << 8) | region2Bytes[i + 1];
                }

                // A scan stopped and started again before its loop saw the flag ends at its next
                // check, and the new one waits until it has ended, so one loop polls at a time.
                var previousScan = realTimeScan;
                // The counter is captured before the task is built, so this task compares against
                // its own run number.
                int run = ++realTimeRun;
                // The task is created unstarted and stored in realTimeScan before Start, so a
                // later click always sees it as the previous scan.
                realTimeScan = new Task((() =>
                {
                    if (previousScan != null)
                        Task.WaitAny(previousScan);

                    // Invariant culture on this worker thread fixes number formatting, such as the
                    // decimal point in logged distances.
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                    // Passes follow each other with no pause; the pace is set only by how long the
                    // reads take.
                    while (IsMonitoringRead && run == realTimeRun)
                    {
                        // Over USB (without zero calibration) Connection reads the running status
                        // and the scan, draws the outline and fills TestAngle and the object lists
                        // (CalculateData); it ends with this loop. A failed pass is dropped like
                        // one of ReadConnection's.
                        if (ICommunication is HID && !zeroCalibration)
                        {
                            try { Connection(); } catch (Exception) { }
                            MainVM.ReadSelfDiagnosis();
                            continue;
                        }
                        // The running status is read before each scan, with a different reader for
                        // AGV and BasicsMIMO, for LS01_SF_V2 and for all other types.
                        if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
                        {
                            ReadRunningStatusAGV();
                        }
                        else if (Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
                        {
                            ReadRunningStatus_LS01_SF_V2();
                        }
                        else
                        {
                            ReadRunningStatusBasic();
                        }
                        ReadConnection(zeroCalibration);
                        MainVM.ReadSelfDiagnosis();
                    }
                    // After the loop ends, the zone indicators and the four path icons are greyed
                    // on the UI thread. This runs whether the loop ended by a stop or by a newer
                    // run.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        MainVM.AlertZoneStatus = LS01Color.LightGray;
                        MainVM.DangerousAreaStatus = LS01Color.LightGray;
                        MainVM.AlertZoneStatus2 = LS01Color.LightGray;
                        MainVM.MonitoringAreaErrorStatus = LS01Color.LightGray;
                        path1.Foreground = LS01Color.LightGray;
                        path3.Foreground = LS01Color.LightGray;
                        path5.Foreground = LS01Color.LightGray;
                        path7.Foreground = LS01Color.LightGray;
                    }));
                }));
                // Starting after assignment keeps realTimeScan and realTimeRun consistent for the
                // next click.
                realTimeScan.Start();
                
                

            }
            else
            {
                // Stopping only clears flags; the task itself notices IsMonitoringRead at its next
                // check and then greys the indicators.
                MainVM.RealTimeScanning = false;
                CloseRealTimeScanning();
            }
        }



        /// <summary>
        /// Returns the UI to idle and clears IsMonitoringRead, which ends the scan loop and makes
        /// CalculateData return early.
        /// </summary>
        private void CloseRealTimeScanning()
        {
            RealTimeButtonLeft.Visibility = Visibility.Hidden;
            MainVM.Button4IsEnable = true;
            MainVM.Button2IsEnable = true;
            Evaluation.Content = "开始评估";
            button1.SetResourceReference(ContentProperty, "ReadMonitoringData");
            MainVM.IsRealTimeModel = false;
            IsMonitoringRead = false;
            MainVM.MonitoringAreaErrorStatus = LS01Color.LightGray;
            Region1.Text = "";
            Region2.Text = "";
            Region3.Text = "";
        }
        
        
        private Point[] ReadRangingData()
        {
            // Reads the running status first, by lidar type, then fetches one full scan over HID.
            if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
            {
                ReadRunningStatusAGV();
            }
            else if (Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                ReadRunningStatus_LS01_SF_V2();
            }
            else
            {
                ReadRunningStatusBasic();
            }
            double[] dataBuffer = null;
            if (RadarMode == 1)
            {

                // In RadarMode 1 the scan comes in two requests that differ only in bytes 4 and 5.
                var data = new byte[] { 0xf4, 0x01, CommunicationMCUID, 0x04, 0x9c, 0x40, 0x02, 28, 0x00, 0x00 };
                CRC.CRC16(ref data);
                dataBuffer = new double[AzimuthResolution];

                // A null reply is logged as a failed CRC check and the whole scan is abandoned
                // with null.
                var firstReply = HID.Instance.Send(data);
                
                if (firstReply == null)
                {
                    ReadAndWritetxt.Instance.Info("测距数据CRC校验未通过！");
                    return null;
                }
                // Scan data starts at reply byte 6 as big-endian pairs. This reply fills the first
                // half of dataBuffer.
                for (int a = 0; a < AzimuthResolution - 1; a += 2)
                {
                    dataBuffer[a / 2] = (firstReply[6 + a] << 8) + firstReply[7 + a];
                }

                data = new byte[] { 0xf4, 0x01, CommunicationMCUID, 0x04, 0x9e, 0x5c, 0x02, 28, 0x00, 0x00 };
                CRC.CRC16(ref data);

                var secondReply = HID.Instance.Send(data);

                
                if (secondReply == null)
                {
                    ReadAndWritetxt.Instance.Info("测距数据CRC校验未通过！");
                    return null;
                }
                // The second reply fills the rest of dataBuffer, with its own data again read from
                // byte 6.
                for (int a = AzimuthResolution; a < DoubleAzimuthResolution - 1; a += 2)
                {
                    dataBuffer[a / 2] = (secondReply[6 + (a - AzimuthResolution)] << 8) + secondReply[7 + (a - AzimuthResolution)];
                }
            }
            else
            {

                var data = new byte[] { 0xf4, 0x01, CommunicationMCUID, 0x04, 0x40, 0x00,0x02, 28, 0x00, 0x00 };
                // For LS01_SF_V2, bytes 4 and 5 are changed before CRC.CRC16 runs on the frame, so
                // the CRC step sees the final bytes.
                if (Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
                {
                    data[4] = 0x80;
                    data[5] = 0xE8;
                }
                CRC.CRC16(ref data);
                dataBuffer = new double[AzimuthResolution];

                var bytes = HID.Instance.Send(data);

                if (bytes == null)
                {
                    ReadAndWritetxt.Instance.Info("测距数据CRC校验未通过！");
                    return null;
                }
                for (int a = 0; a < DoubleAzimuthResolution - 1; a += 2)
                {
                    dataBuffer[a / 2] = (bytes[6 + a] << 8) + (bytes[7 + a]);
                }
            }

            // Builds the TestAngle text on the UI thread from dataBuffer, which is fully filled
            // before this point.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                TestAngle.Text = FindResource("DangerZoneNon-recoverableAngle")?.ToString()+":\n";
                string angle = "";
                string angle2 = "";
                for (int a = 0; a < dataBuffer.Length; a++)
                {
                    
                    // A beam is listed when its zone boundary is nonzero and the distance exceeds
                    // the boundary by less than three times MEASUREMENT_ACCURACY; beams inside the
                    // boundary also qualify. With a boundary of 1000 and an accuracy of 20, a
                    // distance of 1050 is listed and 1070 is not.
                    if (region1Boundary != null)
                        if (region1Boundary[a] != 0 && dataBuffer[a] - region1Boundary[a] <
                            MainVM.FittingModel.MEASUREMENT_ACCURACY * 3)
                        {
                            // The angle is -45 plus half a degree per beam, so beam 90 is 0
                            // degrees. A comma follows every entry except one at the last beam.
                            if (a != dataBuffer.Length - 1)
                            {
                                angle += (-45 + a * 0.5) + ",";
                            }
                            else
                            {
                                angle += (-45 + a * 0.5);
                            }

                        }
                    // The same test against the zone 2 boundary fills the second list.
                    if (region2Boundary != null)
                        if (region2Boundary[a] != 0 && dataBuffer[a] - region2Boundary[a] <
                            MainVM.FittingModel.MEASUREMENT_ACCURACY * 3)
                        {
                            if (a != dataBuffer.Length - 1)
                            {
                                angle2 += (-45 + a * 0.5) + ",";
                            }
                            else
                            {
                                angle2 += (-45 + a * 0.5);
                            }

                        }

                }

                // Both lists go into one text, with resource-based headings for the danger and
                // warning zones.
                TestAngle.Text += angle + "\n" + FindResource("ReversibleAngleOfTheWaringZone")?.ToString() + ":\n" + angle2;
            }));
            
            
            // Logs the LeftAngle to RightAngle window with the same layout as RealTimeRead.
            string rangingLog = string.Empty;
            int n = 0;
            for (int index = (int)(LeftAngle*2 + 90);
                index <= (int)(RightAngle*2 + 90);
                index++)
            {
                rangingLog += dataBuffer[index].ToString().PadRight(6);
                if ((n + 1) % 40 == 0 && n != 0)
                {
                    rangingLog += "\n";
                }

                n++;
            }
            ReadAndWritetxt.Instance.Info("测距数据：\n" + rangingLog + "\n________________________________________________________________________________________________________________\n\n");
            // CalculateData runs on its own task and reads the same buffer that is stored in scans
            // and converted below.
            new Task((() =>
            {
                CalculateData(dataBuffer);
            })).Start();
            // The buffer is also kept in scans, and the same array is read by CalculateData's task
            // and by the conversion below.
            scans.Add(dataBuffer);
            var point = new Point[AzimuthResolution];
            // The buffer is converted to canvas points with the same scale and angle formula as
            // RealTimeRead.
            for (int a = 0; a < dataBuffer.Length; a++)
            {
                point[a] = Conversion.ConvertPolarToCartesian(dataBuffer[a]/1000*25,Math.PI*((225-StepSize*a)/180f));
            }

            return point;
        }
        
        
        /// <summary>
        /// 更新监控区状态状态
        /// </summary>
        /// <param name="hasError"></param>
        private void UpdateMonitoringAreaErrorStatus(bool hasError)
        {
            // Only LS01_SF_V2 shows a monitoring-area error state; other types return without any
            // change.
            if (Lidar.LidarType != ProductTypeEnum.LS01_SF_V2)
                return;
            base.Dispatcher.Invoke(new Action(() =>
            {
                // Outside scanning the indicator is grey. While scanning it is red when hasError
                // is set and light green otherwise.
                if (!MainVM.RealTimeScanning)
                {
                    MainVM.MonitoringAreaErrorStatus = LS01Color.LightGray;
                }
                else
                {
                    MainVM.MonitoringAreaErrorStatus = hasError ? LS01Color.RED : LS01Color.LightGreen;
                }
            }));
        }
        

    }
}

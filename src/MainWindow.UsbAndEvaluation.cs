/*
 * Connects to the device over USB (HID), takes repeated distance scans and evaluates them per
 * angle, reads and writes the baud rate, and saves or loads quick-configuration files. USBClick
 * probes the device on a background task, first as MCU ID 2 and then as ID 1. It stores the IDs
 * that answered on MainVM and HID.Instance, then calls ReadRegionAndSetting, which reads settings
 * and enables the device controls. Assessment fills the shared scans list on its own thread.
 * CalculationData computes statistics for one evaluation point from a copy of that list, and Query
 * shows the result. SaveClick writes the text format that LoadConfiguration parses: 22
 * comma-separated settings, then three colon-separated lists of hex bytes, one for each region.
 */
using IXRALIN.Model;
using LS01.LS01_SF_V2;
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBox = IXRALIN.资源.MessageBox;
namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// 读取区域配置
        /// </summary>
        private void ReadRegionAndSetting()
        {
                // Both the window and the view model are pointed at the HID singleton before any
                // read, so the version and settings reads below go over USB.
                ICommunication = HID.Instance;
                MainVM.Communication = HID.Instance;

                PortReadSoftwareVersion();

                // The LS01_SF_V2 product reads its settings through its own view model. Every
                // other type uses this window's ReadSetAnalyzeOfUSB.
                if (MainVM.LidarType == ProductTypeEnum.LS01_SF_V2)
                {
                    LS01_SF_V2_SetViewModel.ReadSetAnalyzeOfUSB();
                }
                else
                {
                    ReadSetAnalyzeOfUSB();
                }
            // This method runs on the task started by USBClick, so UI changes go through the
            // Dispatcher. With no Application.Current, the null-conditional call does nothing.
            Application.Current?.Dispatcher.Invoke(new Action(() => {
                // Setting the content to the "Close" resource is how USBClick and Communication
                // later tell that the USB link is open.
                USB.SetResourceReference(ContentControl.ContentProperty, "Close");
                IsEnabledTrue();
                MessageBox.Success(this.FindResource("SuccessfulConnection"));
             }));
        }
        private void USBClick(object sender, RoutedEventArgs e)
        {
            // The == here compares object references. It matches only while Content holds the same
            // resource instance that FindResource returns, which SetResourceReference supplies.
            if (USB.Content == this.FindResource("Open"))
            {
                // Probing runs on a Task so the UI thread is not blocked. The invariant culture
                // keeps number formatting and parsing on this thread the same under any user
                // locale.
                new Task(() =>
                {
                    Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                    Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
                    // The ID that answers first becomes the communication MCU and the other one
                    // becomes the ranging MCU. For example, if ID 2 fails and ID 1 answers,
                    // CommunicationMCUID is 1 and RangingMCUID is 2.
                    if (ReadLidarType(2))
                    {
                        CommunicationMCUID = 2;
                        RangingMCUID = 1;

                        // The IDs are copied to MainVM and HID.Instance before
                        // ReadRegionAndSetting, so the reads it starts see the chosen pair.
                        MainVM.CommunicationMCUID = CommunicationMCUID;
                        HID.Instance.CommunicationMCUID = CommunicationMCUID;
                        HID.Instance.RangingMCUID = RangingMCUID;
                        MainVM.RangingMCUID = RangingMCUID;

                        ReadRegionAndSetting();
                        ICommunication = HID.Instance;

                        Application.Current?.Dispatcher.Invoke(new Action(() => IsEnabledTrue()));
                        return;
                    }

                    if (ReadLidarType(1))
                    {
                        CommunicationMCUID = 1;
                        RangingMCUID = 2;

                        MainVM.CommunicationMCUID = CommunicationMCUID;
                        HID.Instance.CommunicationMCUID = CommunicationMCUID;
                        HID.Instance.RangingMCUID = RangingMCUID;
                        MainVM.RangingMCUID = RangingMCUID;

                        ReadRegionAndSetting();
                        ICommunication = HID.Instance;

                        Application.Current?.Dispatcher.Invoke(new Action(() => IsEnabledTrue()));
                        return;
                    }

                    // Reached only when neither ID answered. The button keeps its "Open" content
                    // and the controls stay as they were.
                    Application.Current?.Dispatcher.Invoke(new Action(() => MessageBox.Warning(this.FindResource("ConnectionFailure"))));
                }).Start();

                return;
            }
            // This is the closing branch. It only relabels the button and disables the device
            // controls; this method makes no HID call.
            USB.SetResourceReference(ContentControl.ContentProperty, "Open");
            IsEnabledFalse();
        }

        /// <summary>
        /// 检验串口是否关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Communication(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the click from reaching its normal target while the
            // serial port or the USB link is still open.
            if (ButtonOpenAndClose.Content == this.FindResource("CloseTheSerialPort") || USB.Content == this.FindResource("Close"))
            {
                MessageBox.Info(this.FindResource("PleaseCLose"));
                e.Handled = true;
            }
        }
        /// <summary>
        /// Enables every device read/write control. IsEnabledFalse covers exactly the same set, so
        /// a control added to one must be added to the other. It must run on the UI thread, which
        /// is why background callers wrap it in the Dispatcher.
        /// </summary>
        private void IsEnabledTrue()
        {
            MainVM.ButtonIsEnabled = true;
            ReadID.IsEnabled = true;
            WriteID.IsEnabled = true;
            ReadMotor.IsEnabled = true;
            WriteMotor.IsEnabled = true;
            ReadFitting.IsEnabled = true;
            WriteFitting.IsEnabled = true;
            OpenAPD.IsEnabled = true;
            ReadAPD.IsEnabled = true;
            WriteAPD.IsEnabled = true;
            Compute.IsEnabled = true;
            OpenLDD.IsEnabled = true;
            ReadLDD.IsEnabled = true;
            WriteLDD.IsEnabled = true;
            ReadAGC.IsEnabled = true;
            ReadAll.IsEnabled = true;
            WriteAll.IsEnabled = true;
            WriteAGC.IsEnabled = true;
            Evaluation.IsEnabled = true;
            MainVM.Button2IsEnable = true;
            MainVM.Button3IsEnable = true;
            ReadAllData.IsEnabled = true;
            WriteAllData.IsEnabled = true;

        }

        private void IsEnabledFalse()
        {
            MainVM.ButtonIsEnabled = false;
            Evaluation.IsEnabled = false;
            MainVM.Button2IsEnable = false;
            MainVM.Button3IsEnable = false;
            Compute.IsEnabled = false;
            ReadAllData.IsEnabled = false;
            WriteAllData.IsEnabled = false;
            ReadAll.IsEnabled = false;
            WriteAll.IsEnabled = false;
            ReadID.IsEnabled = false;
            WriteID.IsEnabled = false;
            ReadMotor.IsEnabled = false;
            WriteMotor.IsEnabled = false;
            ReadFitting.IsEnabled = false;
            WriteFitting.IsEnabled = false;
            OpenAPD.IsEnabled = false;
            ReadAPD.IsEnabled = false;
            WriteAPD.IsEnabled = false;
            OpenLDD.IsEnabled = false;
            ReadLDD.IsEnabled = false;
            WriteLDD.IsEnabled = false;
            ReadAGC.IsEnabled = false;
            WriteAGC.IsEnabled = false;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ADDEvaluationClick(object sender, RoutedEventArgs e)
        {
            // An angle equal to the angle of any existing point marks the input as a duplicate.
            bool isNewAngle = true;
            foreach (var item in MainVM.EvaluationPoint)
            {
                if (item.Angle == MainVM.Angle)
                {
                    isNewAngle = false;
                }
            }

            // A point is added only if the Angle box has no validation error and the angle is new.
            // The ID takes id and then increments it: with id 3, the new point gets ID 3 and id
            // becomes 4. Update uses ID - 1 as the list index, so id has to stay in step with the
            // list, which is why Delete decrements it.
            if (!Validation.GetHasError(Angle) && isNewAngle == true)
            {
                MainVM.EvaluationPoint.Add(new EvaluationPoint()
                {
                    ID = MainVM.id++,
                    Angle = MainVM.Angle,
                    Actual = MainVM.Actual,
                });
            }
            else
            {
                // In this branch, no validation error means the only reason for rejection was a
                // duplicate angle.
                if (!Validation.GetHasError(Angle)) // 角度已存在
                {
                    MessageBox.Show(this.FindResource("TheAngleAlreadyExists"));
                }
                else // 角度输入非法
                {
                    MessageBox.Show(this.FindResource("TheInputAngleIsInvalid"));
                }

            }
        }
        /// <summary>
        /// 更新评估点方法
        /// </summary>
        /// <param name="evaluationPoint"></param>
        private void Update(EvaluationPoint evaluationPoint)
        {
            // ID - 1 is the list index. Delete renumbers after each removal to keep this true.
            MainVM.EvaluationPoint[evaluationPoint.ID - 1] = evaluationPoint;
        }
        private void Update(object sender, RoutedEventArgs e)
        {
            // With no evaluation point selected (Item -1) there is nothing to update.
            if (WindowManager.CanOpen("AddEvaluationPoint") && MainVM.Item != -1)
            {
                // The dialog receives the selected point. When it raises action with the edited
                // point, the overload above writes it back at index ID - 1. ShowDialog blocks
                // until the dialog closes.
                var editWindow = new AddEvaluationPoint(MainVM.EvaluationPoint[MainVM.Item]);
                editWindow.action += Update;  // 添加委托方法
                editWindow.ShowDialog();
            }

        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete(object sender, RoutedEventArgs e)
        {
            // An empty list is left alone, so id is not decremented.
            if (MainVM.EvaluationPoint.Count <= 0)
            {
                return;
            }

            // id drops by one for each removal, so the next ADDEvaluationClick continues the
            // 1-based numbering from the shorter list.
            MainVM.id--;

            // With no selection, the first point is the one removed.
            if (MainVM.Item == -1)
            {
                MainVM.Item = 0;
            }
            MainVM.EvaluationPoint.RemoveAt(MainVM.Item);
            // IDs are renumbered 1..Count. For example, removing the middle of IDs 1, 2, 3 leaves
            // 1, 3, which becomes 1, 2.
            for (int i = 0; i < MainVM.EvaluationPoint.Count; i++)
            {
                MainVM.EvaluationPoint[i].ID = i + 1;
            }
        }
        /// <summary>
        /// 详细信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Query(object sender, RoutedEventArgs e)
        {
            // With no evaluation point selected (Item -1) there is nothing to query.
            if (WindowManager.CanOpen("Query") && MainVM.Item != -1)
            {
                // CalculationData writes the statistics into the list item it is given and returns
                // that same object. It returns null when the interval text is not a whole number,
                // or when the angle has no valid reading (including when no scans exist yet).
                EvaluationPoint evaluationPoint = CalculationData(MainVM.EvaluationPoint[MainVM.Item]);
                if (evaluationPoint == null)
                {
                    // This message also follows the warning CalculationData shows for bad interval
                    // text, since both cases return null.
                    MessageBox.Show("尚未评估，无详细信息");
                    return; }
                var queryWindow = new Query(evaluationPoint);
                queryWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 评估
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssessmentClick(object sender, RoutedEventArgs e)
        {
            // Starting sets the real-time flags, relabels the buttons and runs Assessment on a new
            // thread. Assessment restores the same state when its scans are done.
            if (MainVM.RealTimeScanning == false)
            {
                MainVM.RealTimeScanning = true;
                Evaluation.IsEnabled = false;
                MainVM.Button2IsEnable = false;
                button1.SetResourceReference(ContentControl.ContentProperty, "StopReading");
                MainVM.IsRealTimeModel = true;
                Evaluation.Content = "结束评估";
                // A new Thread is a foreground thread by default, so it keeps running until all
                // its requests finish.
                Thread thread = new Thread(Assessment);
                thread.Start();

            }
            else
            {
                // The stopping branch only resets flags and labels. Assessment's loop does not
                // read RealTimeScanning, so it still sends its full scanCount requests.
                MainVM.RealTimeScanning = false;
                MainVM.Button2IsEnable = true;
                Evaluation.Content = "开始评估";
                button1.SetResourceReference(ContentControl.ContentProperty, "ReadMonitoringData");
                MainVM.IsRealTimeModel = false;
            }
        }
        /// <summary>
        /// 评估
        /// </summary>
        private void Assessment()
        {
            // The request is built once with the current CommunicationMCUID and reused for every
            // scan.
            byte[] request = new byte[10] { 0xF4, 0x01, CommunicationMCUID, 0x04, 0x40, 0x00, 0x02, 0x1C, 0x00, 0x00 };
            CRC.CRC16(ref request);
            int scanCount = 0;
            // Assessment runs on a worker thread, so the TextBox is read through the Dispatcher.
            // Text that is not a whole number is reported and leaves scanCount 0, so no scan is taken.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!int.TryParse(numberTurns.Text, out scanCount))
                {
                    MessageBox.Warning(this.FindResource("TheFormatOfTheInputIsIncorrect"));
                }
            }));
            // Old scans are dropped first, so a later Query evaluates only this run's data.
            scans.Clear();
            for (int i = 0; i < scanCount; i++)
            {
                byte[] reply = HID.Instance.Send(request);
                // A null reply is skipped without retry, so scans can end up with fewer than
                // scanCount scans.
                if (reply != null)
                {
                    // Each distance comes from one byte pair of the reply, read up to
                    // DoubleAzimuthResolution bytes. The reply must therefore hold at least 6 +
                    // DoubleAzimuthResolution bytes.
                    double[] distances = new double[AzimuthResolution];
                    for (int j = 0; j < DoubleAzimuthResolution; j += 2)
                    {
                        // Each distance is two bytes, big-endian, starting at reply byte 6. For
                        // example, bytes 0x01,0xF4 give 500 in distances[j / 2].
                        distances[j / 2] = reply[6 + j] << 8 | reply[6 + j + 1];
                    }
                    string logText = string.Empty;
                    // The logged slots use the same angle-to-slot mapping as CalculationData,
                    // (angle + 45) * 2, with truncating casts. For example, LeftAngle -45 and
                    // RightAngle 10 log slots 0 through 110.
                    for (int k = (int)(LeftAngle * 2 + 90); k <= (int)(RightAngle * 2 + 90); k++)
                    {
                        logText += distances[k].ToString() + " ";
                        // The line break depends on the absolute slot index, not on how many
                        // values were printed: it comes after slots 39, 79 and so on.
                        if ((k + 1) % 40 == 0 && k != 0)
                        {
                            logText += "\n";
                        }
                    }

                    logText += "\n";
                    ReadAndWritetxt.Instance.Info("测距数据：\n" + logText);
                    // Only replies that arrived are stored, so every entry in scans is a complete
                    // distance array.
                    scans.Add(distances);
                }
            }
            // Restores the same UI state as the stopping branch of AssessmentClick, and also
            // re-enables the Evaluation button that starting disabled.
            this.Dispatcher.Invoke(new Action(() =>
            {
                Evaluation.IsEnabled = true;
                MainVM.Button2IsEnable = true;
                Evaluation.Content = "开始评估";
                button1.SetResourceReference(ContentControl.ContentProperty, "ReadMonitoringData");
                MainVM.IsRealTimeModel = false;
                MainVM.RealTimeScanning = false;
            }));
        }
        /// <summary>
        /// 计算数据
        /// </summary>
        /// <param name="evaluationPoint">评估点</param>
        private EvaluationPoint CalculationData(EvaluationPoint evaluationPoint)
        {
            // A copy, since the evaluation and the monitoring loop add scans on their own threads.
            List<double[]> scans = this.scans.GetRange(0, this.scans.Count);
            // The evaluation reads the scan slot at (angle + 45) * 2, as the ranging log and the
            // product test do, and the cast truncates. For example, 12.5° reads slot 115, and
            // 12.7° also reads slot 115.
            int angle = (int)((evaluationPoint.Angle + 45) * 2);
           //传入评估方法中

            int fitinterval = 0;
            int actualinterval = 0;
            // The && short-circuits, so actualinterval stays 0 when the first parse fails; that
            // case returns null anyway.
            bool intervalsValid = false;
            this.Dispatcher.Invoke(new Action(() =>
            {
                intervalsValid = int.TryParse(Fitinterval.Text, out fitinterval) && int.TryParse(Actualinterval.Text, out actualinterval);
            }));
            // Interval text that is not a whole number is reported, and there is nothing to show.
            if (!intervalsValid)
            {
                MessageBox.Warning(this.FindResource("TheFormatOfTheInputIsIncorrect"));
                return null;
            }
            //有效总数
            int effectiveSum = 0;

            //距离数据总值
            long distanceSum = 0;

            //平均值
            double mean = 0;

            //拟合数据集合源数据最大值
            int fitMax = 0;

            //拟合数据集合源数据最小值
            int fitMin = 65535;

            //拟合数据集合源数据符合实际距离区间
            int actualRanging = 0;

            //符合拟合区间正负实际距离数量
            int numberIntervals = 0;

            //数据平滑后的最大值
            double movingMax = 0;
            //数据平滑后的最小值
            double movingMin = 65535;

            //标准差
            double sumOfSquares = 0;

            //拟合数据集合源数据测量无效
            int measurementInvalid = 0;

            //拟合数据集合源数据超越角范围
            int angleRangeOfTheBeyond = 0;

            //目标偏出视野
            int bevelledField = 0;

            //过扫描数据点
            int theOverscanDataPoint = 0;

            //平滑用的前两个有效值
            double previous1 = 0;
            // previous1 and previous2 hold the last two valid readings. Their starting zeros are
            // never averaged, because smoothing begins at the third valid reading.
            double previous2 = 0;

            for (int i = 0; i < scans.Count; i++)
            {
                //评估环节
                if (scans[i][angle] <= evaluationPoint.Actual + actualinterval && scans[i][angle] >= evaluationPoint.Actual - actualinterval)
                {
                    // Readings within Actual ± actualinterval are counted, for example 490..510
                    // for Actual 500 and interval 10. Status values are not excluded here, unlike
                    // in the statistics below.
                    actualRanging++;
                }
                // The four status values are each counted in their own counter and left out of
                // every statistic. Any other value, including 0, counts as a valid distance.
                switch (scans[i][angle])
                {
                    case 0xFFFF:
                        measurementInvalid++;
                        break;
                    case 0xFFFE:
                        angleRangeOfTheBeyond++;
                        break;
                    case 0xFFF8:
                        bevelledField++;
                        break;
                    case 0xFFF0:
                        theOverscanDataPoint++;
                        break;
                    default:
                        //效验过程中平均值
                        fitMax = Math.Max(fitMax, (int)scans[i][angle]);
                        // fitMin starts at 65535 and fitMax at 0, so the first valid reading sets
                        // both.
                        fitMin = Math.Min(fitMin, (int)scans[i][angle]);
                        distanceSum += (int)scans[i][angle];
                        effectiveSum++;

                        //平滑处理
                        if (effectiveSum >= 3)
                        {
                            // This is a moving average of the last three valid readings at this
                            // angle, so status codes between them are skipped. For example, 500,
                            // 502 and 504 give 502. The values are doubles, so the division is not
                            // truncated.
                            double movingAverage = (scans[i][angle] + previous1 + previous2) / 3;
                            // With fewer than three valid readings, movingMax and movingMin keep
                            // their start values 0 and 65535, and those are what get stored.
                            movingMax = Math.Max(movingMax, movingAverage);
                            movingMin = Math.Min(movingMin, movingAverage);
                        }
                        // The window shifts by one valid reading. Status values never enter it, so
                        // the average spans valid readings only.
                        previous2 = previous1;
                        previous1 = scans[i][angle];
                        break;
                }

            }
            // With no valid reading there is no mean, so nothing is evaluated and the caller gets
            // null.
            if (effectiveSum == 0)
            {
                return null;
            }
            //评估计算
            mean = (double)distanceSum / effectiveSum;
            // A second pass over the same copy uses the final mean. numberIntervals counts
            // readings within mean ± fitinterval, and status values are not excluded from that
            // count. The squared deviations skip the same four status values as the first pass.
            foreach (var item in scans)
            {
                if (item[angle] <= mean + fitinterval && item[angle] >= mean - fitinterval)
                {
                    numberIntervals++;
                }
                if (item[angle] != 0xFFFF && item[angle] != 0xFFFE && item[angle] != 0xFFF8 && item[angle] != 0xFFF0)
                {
                    sumOfSquares += (item[angle] - mean) * (item[angle] - mean);
                }
            }
            // Readings 500, 502 and 504 give mean 502 and a sum of squares of 8. Population
            // deviation is sqrt(8 / 3) ≈ 1.633 and sample deviation is sqrt(8 / 2) = 2.
            double populationStandardDeviation = Math.Sqrt(sumOfSquares / effectiveSum);
            double sampleStandardDeviation = Math.Sqrt(sumOfSquares / (effectiveSum - 1));
            // The results go into the object passed in. When that object is the list item, the
            // point in MainVM.EvaluationPoint keeps them.
            evaluationPoint.EffectiveSum = effectiveSum;//有效总数
            evaluationPoint.FitMeanValue = mean;  //拟合数据平均值
            evaluationPoint.FitPopulationStandardDeviation = populationStandardDeviation;//拟合数据总体标准偏差
            evaluationPoint.FitSampleStandardDeviation = sampleStandardDeviation;//拟合数据样本标准偏差
            evaluationPoint.FitMax = fitMax;                                     //拟合集合最大值
            evaluationPoint.FitMin = fitMin; //拟合集合最小值
            // For example, max 504 and min 500 give a range of 4. With mean 502 and Actual 500,
            // DiffBetMean is 2.
            evaluationPoint.FitRange = fitMax - fitMin;//拟合集合极差
            evaluationPoint.DiffBetMean = Math.Abs(mean - evaluationPoint.Actual);//平均值差
            evaluationPoint.NumOfActialDistanceInterVals = actualRanging; //符合实际测距相应区间的模量
            evaluationPoint.NumberDeviationsFromMeanTheFittedData = numberIntervals;//符合拟合值±规定区间模量
            evaluationPoint.MaxmunFittingDataMovingAverage = movingMax;     //拟合数据移动平均最大值
            evaluationPoint.MinmunFittingDataMovingAverage = movingMin; //拟合数据集合移动平均最小值
            evaluationPoint.FrequencyRangingStatus0xFFFF = measurementInvalid;//测量无效值模量
            evaluationPoint.FrequencyRangingStatus0xFFFE = angleRangeOfTheBeyond;//角度超范围
            evaluationPoint.FrequencyRangingStatus0xFFF8 = bevelledField;//目标偏侧
            evaluationPoint.FrequencyRangingStatus0xFFF0 = theOverscanDataPoint;//过扫描数据点
            return evaluationPoint;
        }

        #region 定制功能，非通用

        /// <summary>
        /// 选项更改，光谱坏境
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TestMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 3 enables both Frequency and the read button and returns early. Indices 2 and
            // 4 enable only the read button, and every other index disables it. Frequency is
            // disabled for every index except 3.
            if (TestMode.SelectedIndex == 3)
            {
                Frequency.IsEnabled = true;
                TestReadData.IsEnabled = true;
                return;
            }
            else if(TestMode.SelectedIndex == 4|| TestMode.SelectedIndex == 2)
            {
                
                TestReadData.IsEnabled = true;
            }
            else
            {
              
                TestReadData.IsEnabled = false;
            }
            Frequency.IsEnabled = false;

        }
        /// <summary>
        /// 光气环境，读数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadingClick(object sender, RoutedEventArgs e)
        {
            // Only the button label toggles between the two texts, and only in modes 2 and 4. No
            // device request is made here.
            if (TestMode.SelectedIndex == 2 || TestMode.SelectedIndex == 4)
            {
                if(TestReadData.Content.ToString()=="读数据")
                    TestReadData.Content = "读取中...";
                else
                    TestReadData.Content = "读数据";
            }
        }
        /// <summary>
        /// APD调节方式更改时，发生的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void APD_V_Adjust_Mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The fixed voltage can be edited only when index 2 is selected. For any other mode it
            // is read-only.
            if (APD_V_Adjust_Mode.SelectedIndex == 2)
            {
                APD_V_FixValue.IsReadOnly = false;
            }
            else
            {
                APD_V_FixValue.IsReadOnly = true;
            }
        }
        /// <summary>
        /// LDD功率调节方式变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDD_V_Adjust_Modes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule as the APD mode: the fixed value is editable only at index 2.
            if (LDD_V_Adjust_Modes.SelectedIndex == 2)
            {
                LDD_V_FixValue.IsReadOnly = false;
            }
            else
            {
                LDD_V_FixValue.IsReadOnly = true;
            }
        }
		/// <summary>
        /// 快速点击，用来开启隐藏的UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each right click within one second of the previous one adds to the count, and a
            // longer gap restarts it at 1. The tenth fast click in a row reveals the hidden UI and
            // resets the count to 0.
            DateTime date = DateTime.Now;
            if ((date - this.lastRightClick).TotalSeconds > 1)
            {
                clicks = 1;
            }
            else
            {
                clicks++;
            }
            if (clicks == 10)
            {

                clicks = 0;
                Clicks1.Visibility = Visibility.Visible;
                Clicks2.Visibility = Visibility.Visible;
                Clicks3.Visibility = Visibility.Visible;
                // Versions compare component by component, so 3.10.0 passes this check and 3.7.9
                // does not.
                if (SoftwareVersion.CompareTo(new Version("3.8.0")) >= 0)
                {
                    MainVM.HighTempertureIndictorParameterVisibility = Visibility.Visible;
                    MainVM.HighTempertureAlarmParameterVisibility = Visibility.Visible;
                    MainVM.LowTempertureIndictorParameterVisibility = Visibility.Visible;
                    MainVM.LowTempertureAlarmParameterVisibility = Visibility.Visible;
                }
                

                AppType.IsEnabled =true;
                ApplicationAlgorithmType.IsEnabled = true;
                ProductPN.IsEnabled = true;

                InitialAngle.Visibility = Visibility.Visible;
                TerminationAngle.Visibility = Visibility.Visible;
                Resolution.Visibility = Visibility.Visible;
                ObjectCount.Visibility = Visibility.Visible;

                UpdateRangingSelfDiagnosisVisibility();
                MainVM.IsRight = true;//点击出现UI后，无法在点击右键查看详细信息
                MainVM.MouseRightButtonDownVisibility = Visibility.Visible;

            }

            // The time is stored on every click, so the one-second gap is always measured from the
            // click just before.
            this.lastRightClick = date;
        }
        #endregion

        #region 波特率修改
        private void WriteBaudRateClick(object sender, RoutedEventArgs e)
        {
            // The combo text must be a whole number, since Convert.ToInt32 throws otherwise and
            // this handler has no try block.
            int baudRate = Convert.ToInt32(BaudRateCombox.Text);
            // Index 0 is the HID path built below. Any other index writes two registers at 0x3C01
            // through ICommunication with the value in big-endian order: for example, 115200
            // (0x0001C200) becomes 00 01 C2 00.
            if (Type.SelectedIndex != 0)
            {
                if (ICommunication.Write(0x3C01, 0x02, new byte[4] { (byte)(baudRate >> 24), (byte)(baudRate >> 16), (byte)(baudRate >> 8), (byte)(baudRate) }))
                {
                    // On success the displayed baud rate and Modbus.Instance.BaudRate are updated
                    // to the new value. The HID path below does not update them.
                    Application.Current.Dispatcher.Invoke(new Action(() => { this.BaudRate.Text = BaudRateCombox.Text; Modbus.Instance.BaudRate = Convert.ToInt32(this.BaudRate.Text); }));
                    MessageBox.Success(this.FindResource("WriteDataSuccessfully"));
                }
                else
                {
                    MessageBox.Warning(this.FindResource("DataWriteFailure"));
                }
                return;
            }
            // The HID request addresses the same register 0x3C01 and places the value bytes in the
            // same big-endian order as the other path.
            byte[] request = new byte[16] {
                0xF4,
                0x01,
                CommunicationMCUID,
                0x10,
                0x3C,
                0x01,
                0x00,
                0x02,
                0x00,
                0x04,
                (byte)(baudRate >> 24),
                (byte)(baudRate >> 16),
                (byte)(baudRate >> 8),
                (byte)(baudRate),
                0x00,0x00};
            CRC.CRC16(ref request);
            byte[] reply = HID.Instance.Send(request);
            // Success requires a reply that passes the CRC check.
            if (reply != null && CRC.IsCRC16(reply))
            {
                MessageBox.Success(this.FindResource("WriteDataSuccessfully"));
            }
            else
            {
                MessageBox.Warning(this.FindResource("DataWriteFailure"));
            }
        }

        private void ReadBaudRateClick(object sender, RoutedEventArgs e)
        {
            // The HID path reads register 0x3C01. The value starts at reply byte 6.
            if (Type.SelectedIndex == 0)
            {
                byte[] request = new byte[] {
                0xF4,
                0x01,
                CommunicationMCUID,
                0x03,// HID
                0x3C,
                0x01,
                0x00,
                0x02,
                0x00,
                0x00};
                CRC.CRC16(ref request);
                byte[] reply = HID.Instance.Send(request);
                if (reply != null && CRC.IsCRC16(reply))
                {
                    // The four bytes are combined big-endian: 00 01 C2 00 gives 115200.
                    BaudRateCombox.Text = ((reply[0 + 6]) << 24 | (reply[1 + 6]) << 16 | (reply[2 + 6]) << 8 | (reply[3 + 6])).ToString();
                    MessageBox.Success(this.FindResource("ReadOK"));
                }
                else
                {
                    MessageBox.Warning(this.FindResource("ReadFailure"));
                }
            }
            else // RTC
            {
                // The other path reads two registers at 0x3C01 through ICommunication. A null
                // result counts as a failure.
                byte[] registers = ICommunication.Read(0x03, 0x3C01, 0x02);
                if (registers == null)
                {
                    MessageBox.Warning(this.FindResource("ReadFailure"));
                    return;
                }

                // The combo box is updated on the UI thread through the Dispatcher.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    BaudRateCombox.Text = (registers[0]<<24|registers[1]<<16|registers[2]<<8|registers[3]).ToString();
                    MessageBox.Success(this.FindResource("ReadOK"));
                }));
            }
        }
        #endregion

        #region 加载/保存配置
        /// <summary>
        /// 加载快配文件
        /// </summary>
        /// <param name="text"></param>
        private void LoadConfiguration(string text)
        {
            // Settings are read by position from the first colon field, indices 0..21, in the
            // order SaveClick writes them. A value that cannot be converted throws, and OpenClick
            // catches and logs the exception.
            string value = text.Split(':')[0];
            MainVM.ProductType = Convert.ToInt32(value.Split(',')[0]);
            MainVM.ResponseTime = Convert.ToInt32(value.Split(',')[1]);
            MainVM.RecoveryTime = Convert.ToInt32(value.Split(',')[2]);
            MainVM.OSSD1 = Convert.ToInt32(value.Split(',')[3]);
            MainVM.CascadeInput = Convert.ToInt32(value.Split(',')[4]);
            MainVM.ApplicationType = Convert.ToInt32(value.Split(',')[5]);
            MainVM.Aux1 = Convert.ToInt32(value.Split(',')[6]);
            MainVM.ObjectSizeLimit1 = value.Split(',')[7];
            MainVM.ObjectSizeLimit2 = value.Split(',')[8];
            // SaveClick writes ObjectSizeLimit2 at both index 8 and index 9, so reading both here
            // keeps the later fields at their positions.
            MainVM.ObjectSizeLimit2 = value.Split(',')[9];
            MainVM.Output1Binding = Convert.ToInt32(value.Split(',')[10]);
            MainVM.Output2Binding = Convert.ToInt32(value.Split(',')[11]);
            MainVM.Output3Binding = Convert.ToInt32(value.Split(',')[12]);
            MainVM.Output4Binding = Convert.ToInt32(value.Split(',')[13]);
            MainVM.RunningMode = Convert.ToInt32(value.Split(',')[14]);
            MainVM.TheNumberOfPointsOnTheObject = Convert.ToInt32(value.Split(',')[15]);
            MainVM.DetectionOfBlindZoneDistanceLimits = value.Split(',')[16];
            MainVM.InitialAngle = value.Split(',')[17];
            MainVM.TerminationAngle = value.Split(',')[18];
            MainVM.PointResolution = value.Split(',')[19];
            MainVM.ApplicationAlgorithmType = Convert.ToInt32(value.Split(',')[20]);
            MainVM.OutputSelfDiagnosisMode = Convert.ToInt32(value.Split(',')[21]);
            // Each region value is a hex byte, for example "1F" becomes 31.
            string[] regionValues = text.Split(':')[1].Split(',');
            // The buffer is sized from region 1 and reused for regions 2 and 3. Those regions must
            // have at least as many values, and any extra values are ignored.
            byte[] regionData = new byte[regionValues.Length];
            for (int i = 0; i < regionData.Length; i++)
            {
                regionData[i] = Convert.ToByte(regionValues[i], 16);
            }
            ArrayToRegion(regionData, DrawRegion.Region1);
            regionValues =text.Split(':')[2].Split(',');
            for (int i = 0; i < regionData.Length; i++)
            {
                regionData[i] = Convert.ToByte(regionValues[i], 16);
            }
            ArrayToRegion(regionData, DrawRegion.Region2);
            regionValues =text.Split(':')[3].Split(',');
            for (int i = 0; i < regionData.Length; i++)
            {
                regionData[i] = Convert.ToByte(regionValues[i], 16);
            }
            ArrayToRegion(regionData, DrawRegion.Region3);
        }
        private void OpenClick(object sender, RoutedEventArgs e)
        {
            // Any failure while reading or parsing the file is only written to the debug log, with
            // no message to the user.
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = this.FindResource("SetupFile").ToString();
                if (openFileDialog.ShowDialog().GetValueOrDefault())
                {
                    
                    string text = string.Empty;
                    text = File.ReadAllText(openFileDialog.FileName);
                    // An empty file is reported before LoadConfiguration runs, so the parser never
                    // sees empty text.
                    if (text == null || text == "")
                    {
                        MessageBox.Warning(this.FindResource("OpenFileError"));
                        return;
                    }
                    LoadConfiguration(text);

                }
            }
            catch (Exception ex)
            {
                ReadAndWritetxt.Instance.Debug(ex.ToString());
            }
        }

        /// <summary>
        /// 保存快速配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The settings order must match the indices LoadConfiguration reads, since the
                // file has no field names.
                string saveText = MainVM.ProductType.ToString() + "," + MainVM.ResponseTime.ToString() + "," + MainVM.RecoveryTime.ToString() + ","
                + MainVM.OSSD1.ToString() + "," + MainVM.CascadeInput.ToString() + "," + MainVM.ApplicationType.ToString() + "," +
                MainVM.Aux1.ToString() + "," + MainVM.ObjectSizeLimit1 + "," + MainVM.ObjectSizeLimit2 + "," + MainVM.ObjectSizeLimit2 + "," + MainVM.Output1Binding.ToString() + "," +
                MainVM.Output2Binding.ToString() + "," + MainVM.Output3Binding.ToString() + "," + MainVM.Output4Binding.ToString() + "," + MainVM.RunningMode.ToString()
                + "," + MainVM.TheNumberOfPointsOnTheObject.ToString() + "," + MainVM.DetectionOfBlindZoneDistanceLimits + "," + MainVM.InitialAngle + "," + MainVM.TerminationAngle
                + "," + MainVM.PointResolution + "," + MainVM.ApplicationAlgorithmType.ToString() + "," + MainVM.OutputSelfDiagnosisMode.ToString();
                // Each drawn region is turned into bytes for the three colon-separated sections
                // that follow the settings.
                byte[] region1 = GetByteArray(DataToArrayList(DrawRegion.Region1), DrawRegion.Region1);
                byte[] region2 = GetByteArray(DataToArrayList(DrawRegion.Region2), DrawRegion.Region2);
                byte[] region3 = GetByteArray(DataToArrayList(DrawRegion.Region3), DrawRegion.Region3);
                saveText += ":";
                // Bytes are written as two-digit uppercase hex with commas between them, for
                // example 1 and 255 give "01,FF". The last byte is written after the loop so that
                // no trailing comma appears.
                for (int i = 0; i < region1.Length - 1; i++)
                {
                    saveText += region1[i].ToString("X2") + ",";
                }

                saveText += region1[region1.Length - 1].ToString("X2");
                saveText += ":";
                for (int i = 0; i < region2.Length - 1; i++)
                {
                    saveText += region2[i].ToString("X2") + ",";
                }

                saveText += region2[region2.Length - 1].ToString("X2");
                saveText += ":";
                for (int i = 0; i < region3.Length - 1; i++)
                {
                    saveText += region3[i].ToString("X2") + ",";
                }

                saveText += region3[region3.Length - 1].ToString("X2");
                // The text is built before the dialog opens. Cancelling the dialog discards it and
                // writes nothing.
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = this.FindResource("SetupFile").ToString();
                saveFileDialog.FileName = this.FindResource("NewSetupFile").ToString();
                if (saveFileDialog.ShowDialog().GetValueOrDefault())
                {
                    File.WriteAllText(saveFileDialog.FileName, saveText);
                }
            }
            catch (Exception ex)
            {
                // Any exception during building or saving is only written to the debug log.
                ReadAndWritetxt.Instance.Debug(ex.ToString());
            }

        }



        #endregion

        #region 屏蔽滚轮
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            double offset = scrollViewer.HorizontalOffset;

            // The wheel scrolls horizontally by 10 units per event, whatever the size of Delta. A
            // negative Delta (wheel down) moves right.
            if (e.Delta < 0)
            {
                offset += 10;
            }

            else
            {
                offset -= 10;
            };
            scrollViewer.ScrollToHorizontalOffset(offset);
            // Marking the event handled stops the ScrollViewer's own vertical wheel scrolling.
            e.Handled = true;
        }
        #endregion
    }

}

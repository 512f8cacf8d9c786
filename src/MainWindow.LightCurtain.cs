/*
 * Wires the main window to the light-curtain SDK: the constructor takes view models from
 * ViewModelMgr, subscribes one handler per SDK event and fills the serial-port list. Each handler
 * casts the event argument to its Result type and pushes values into MainVM or named controls
 * through Dispatcher.Invoke, so collection and control updates run on the UI thread. The raw
 * collection-data handler reads fixed byte offsets into temperature text, a status log line and
 * two indicator colours, and on a receive error it runs the port toggle and the stop handler. The
 * remaining members filter digit input, open output drop-downs and refresh the port list.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using HandyControl.Controls;
using IXRALIN.Model;
using LS01.sdk;
using LS01.sdk.definition;
using IXRALIN.ViewModel.Common;
using MessageBox = HandyControl.Controls.MessageBox;
using Window = System.Windows.Window;
using TextBox = System.Windows.Controls.TextBox;
using Newtonsoft.Json.Linq;
using Task = System.Threading.Tasks.Task;

namespace IXRALIN
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Port names are filled after the try block, so the port list appears even when view-model
        /// setup or event wiring throws and the error box has been shown.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            try
            {
                // MainVM and the DataContext hold one instance, so XAML bindings and the handlers
                // in this file work on the same collections.
                DataContext = MainVM = ViewModel.Common.ViewModelMgr.Instance.MainVM;
                LightFaultWindowVM = ViewModelMgr.Instance.LightFaultVM;
                // If the manage view model is not a ViewManageVM the cast throws and control goes
                // to the catch, which also skips AssembleEvents.
                CurrentManageVM =
                    (ViewManageVM)ViewModel.Common.ViewModelMgr.Instance.GetMgrVM(lightmgrvm.lightCurtainManage);
                AssembleEvents();
            }
            catch (Exception e)
            {
                Log.Error(e);
                HandyControl.Controls.MessageBox.Error("初始化失败：" + e.Message);
            }

            FillPortNames();
        }

        /// <summary>
        /// The property pattern rejects both a null and an empty array; with no ports the list is
        /// emptied and the current Text is kept, otherwise the first port is preselected.
        /// </summary>
        private void FillPortNames()
        {
            var ports = System.IO.Ports.SerialPort.GetPortNames();
            PortNumber.ItemsSource = ports;
            if (ports is { Length: > 0 })
            {
                PortNumber.Text = ports[0];
            }
        }

        public LightFaultWindowVM? LightFaultWindowVM { get; set; }
        public ViewManageVM? CurrentManageVM { get; set; }


        /// <summary>
        /// 540 steps over 270 degrees gives StepSize 270 / 540 = 0.5 and a doubled count of 1080.
        /// </summary>
        private static int AzimuthResolution = 540; // 分辨率
        private static int DoubleAzimuthResolution = AzimuthResolution * 2; // 分辨率
        private static double StepSize = 270 / (double)AzimuthResolution; // 步长


        /// <summary>
        /// 事件绑定
        /// </summary>
        private void AssembleEvents()
        {
            // Every registration uses ?., so when GetLightCurtain returns null that event simply
            // gets no handler and no error is raised.
            SDK.Instance.GetLightCurtain()?.AddEventOnCurtainData((sender, arg) =>
            {
                var result = (Result<LightCurtainData>)arg;
                // On an error code only the log entry and message box run; the chart collections
                // keep their previous contents.
                if (result.ErrorCode != 0)
                {
                    Dispatcher.Invoke(delegate()
                    {
                        Log.Info($"数据处理失败");
                        MessageBox.Error(result.ErrorMessage);
                    });
                    return;
                }

                // Angles and distances are copied into two parallel lists, in SpecificData order,
                // before the UI dispatch.
                List<double> azimuths = new List<double>();
                List<double> distances = new List<double>();
                foreach (var data in result.Value.SpecificData)
                {
                    azimuths.Add(data.AngleInViewCovered);

                    distances.Add(data.ActualDistanceInViewCovered);
                }

                Dispatcher.Invoke(delegate()
                {
                    MainVM.LightCurtainZoneData.Clear();
                    MainVM.LightCurtainData.Clear();
                    // The zone series is rebuilt from scratch: both channels' start-to-end azimuth
                    // spans in 0.25 steps, rounded to two decimals, all at Y 0, appended to one
                    // collection.
                    foreach (var azimuth in AzimuthRange.Range(result.Value.StartAzimuthChannel0,
                                 result.Value.EndAzimuthChannel0, 0.25))
                    {
                        MainVM.LightCurtainZoneData.Add(new LineDataPoint(Math.Round(azimuth, 2), 0, 3));
                    }

                    foreach (var azimuth in AzimuthRange.Range(result.Value.StartAzimuthChannel1,
                                 result.Value.EndAzimuthChannel1, 0.25))
                    {
                        MainVM.LightCurtainZoneData.Add(new LineDataPoint(Math.Round(azimuth, 2), 0, 3));
                    }

                    // MeasuredValuesCount drives this loop and indexes the lists, so it must not
                    // exceed the number of SpecificData entries or an ArgumentOutOfRangeException
                    // is thrown on the UI thread.
                    foreach (var index in Enumerable.Range(0, result.Value.MeasuredValuesCount))
                    {
                        MainVM.LightCurtainData.Add(new LineDataPoint(azimuths[index], distances[index], 3));
                    }
                });
            });
            SDK.Instance.GetLightCurtain()?.AddEventOnWave((sender, arg) =>
            {
                var result = (Result<LightCurtainWaveData>)arg;
                if (result.ErrorCode != 0)
                {
                    // The message box on this path is shown from the event's calling thread, not
                    // through the Dispatcher.
                    MessageBox.Error(result.ErrorMessage);
                    return;
                }

                Dispatcher.Invoke(delegate()
                {
                    // Counters are reset together with the collection, so each event reflects only
                    // the current wave; for channel 1 any classification other than 1 or 2 is
                    // counted in Count3.
                    MainVM.WaveChannel1Data.Clear();
                    MainVM.WaveChannel1Count1 = 0;
                    MainVM.WaveChannel1Count2 = 0;
                    MainVM.WaveChannel1Count3 = 0;
                    foreach (var sample in result.Value.Channel1SamplesWithSSI0_Channel1SamplesWithSSI8)
                    {
                        if (sample.Classification.Value == 1)
                        {
                            MainVM.WaveChannel1Count1++;
                        }
                        else if (sample.Classification.Value == 2)
                        {
                            MainVM.WaveChannel1Count2++;
                        }
                        else
                        {
                            MainVM.WaveChannel1Count3++;
                        }

                        MainVM.WaveChannel1Data.Add(new LineDataPoint(sample.Distance, sample.Intensity, 4));
                    }

                    MainVM.WaveChannel2Data.Clear();
                    MainVM.WaveChannel2Count1 = 0;
                    MainVM.WaveChannel2Count2 = 0;
                    MainVM.WaveChannel2Count3 = 0;
                    // For channel 2 only classification 3 reaches Count3; any other value adds a
                    // point but no count.
                    foreach (var sample in result.Value.Channel2SamplesWithSSI1_Channel2SamplesWithSSI9)
                    {
                        if (sample.Classification.Value == 1)
                        {
                            MainVM.WaveChannel2Count1++;
                        }
                        else if (sample.Classification.Value == 2)
                        {
                            MainVM.WaveChannel2Count2++;
                        }
                        else if (sample.Classification.Value == 3)
                        {
                            MainVM.WaveChannel2Count3++;
                        }

                        MainVM.WaveChannel2Data.Add(new LineDataPoint(sample.Distance, sample.Intensity, 4));
                    }
                });
            });
            SDK.Instance.GetLightCurtain()?.AddEventOnErrorStatus((sender, arg) =>
            {
                // The status handlers below have no ErrorCode branch; they copy result.Value
                // fields straight into ReceiveStatusAna or VersionAna.
                var result = (Result<LightCurtainErrorData>)arg;

                Dispatcher.Invoke(delegate()
                {
                    MainVM.ReceiveStatusAna.ErrorStatus = result.Value.ErrorCount;
                });
            });
            SDK.Instance.GetLightCurtain()?.AddEventOnFieldStatus((sender, arg) =>
            {
                var result = (Result<LightCurtainFieldData>)arg;

                Dispatcher.Invoke(delegate()
                {
                    MainVM.ReceiveStatusAna.ProhibitionField = result.Value.ProhibitionStatus;
                    MainVM.ReceiveStatusAna.B1Field = result.Value.B1Status;
                    MainVM.ReceiveStatusAna.B2Field = result.Value.B2Status;
                    MainVM.ReceiveStatusAna.WarnField = result.Value.WarnStatus;
                    MainVM.ReceiveStatusAna.MutingField = result.Value.MutingStatus;
                    MainVM.ReceiveStatusAna.MonitorStatus = result.Value.MutingMonitoringStatus;
                });
            });
            SDK.Instance.GetLightCurtain()?.AddEventOnHardwareStatus((sender, arg) =>
            {
                var result = (Result<LightCurtainHardwareData>)arg;

                Dispatcher.Invoke(delegate()
                {
                    MainVM.ReceiveStatusAna.HardwareStatus = result.Value.HardwareStatus;
                });
            });
            SDK.Instance.GetLightCurtain()?.AddEventOnOutputStatus((sender, arg) =>
            {
                var result = (Result<LightCurtainOutputData>)arg;

                Dispatcher.Invoke(delegate()
                {
                    MainVM.ReceiveStatusAna.SignalOutputType = result.Value.SignalOutputType;
                    MainVM.ReceiveStatusAna.SignalOutputStatus = result.Value.SignalOutputStatus;
                });
            });
            SDK.Instance.GetLightCurtain()?.AddEventOnVersionStatus((sender, arg) =>
            {
                var result = (Result<LightCurtainVersionData>)arg;

                Dispatcher.Invoke(delegate()
                {
                    MainVM.VersionAna.SoftwareVersion = result.Value.SoftwareVersion;
                    MainVM.VersionAna.HardwareVersion = result.Value.HardwareVersion;
                    // Running time is shown as received, with the 小时 suffix appended.
                    MainVM.VersionAna.DeviceRunningTime = $"{result.Value.DeviceRunningTime}小时";
                });
            });
            SDK.Instance.GetLightCurtain()?.AddEventOnCollectionData((sender, arg) =>
            {
                var result = (Result<byte[]>)arg;
                // On a receive error, the message is shown before ToggleSerialPort and the stop handler
                // run. StopButton_OnClick gets null sender and args, so it must not use them.
                if (result.ErrorCode != 0)
                {
                    Log.Info($"数据接收失败");
                    Dispatcher.Invoke(delegate()
                    {
                        MessageBox.Error(result.ErrorMessage);
                        ToggleSerialPort();
                        StopButton_OnClick(null, null);
                    });
                    return;
                }

                // The handler reads indexes up to 305, so the array must hold at least 306 bytes.
                var bytes = result.Value;
                Dispatcher.Invoke(delegate()
                {
                    // Each temperature is one raw byte shown as a whole number from 0 to 255 with
                    // a degree sign; no scaling is applied.
                    LDDTemperature.Text = ((double)bytes[277]).ToString() + "°";
                    APDTemperature.Text = ((double)bytes[281]).ToString() + "°";
                    LDDTemperatureInCaseOfFailure.Text = ((double)bytes[285]).ToString() + "°";
                    APDTemperatureInCaseOfFailure.Text = ((double)bytes[289]).ToString() + "°";
                    M3LDDTemperature.Text = ((double)bytes[293]).ToString() + "°";
                    M3APDTemperature.Text = ((double)bytes[297]).ToString() + "°";
                    M3LDDTemperatureInCaseOfFailure.Text = ((double)bytes[301]).ToString() + "°";
                    M3APDTemperatureInCaseOfFailure.Text = ((double)bytes[305]).ToString() + "°";
                });
                Dispatcher.Invoke(delegate()
                {
                    // appendToLog becomes true when an enabled output check meets a set bit 0 in
                    // its pair of bytes: Output1Check with byte 32 or 154, Output2Check with byte
                    // 33 or 155.
                    Boolean appendToLog = false;

                    if (MainVM.Output1Check && ((bytes[32]) & 1) == 1)
                    {
                        appendToLog = true;
                    }

                    if (MainVM.Output1Check && ((bytes[154]) & 1) == 1)
                    {
                        appendToLog = true;
                    }

                    if (MainVM.Output2Check && ((bytes[33]) & 1) == 1)
                    {
                        appendToLog = true;
                    }

                    if (MainVM.Output2Check && ((bytes[155]) & 1) == 1)
                    {
                        appendToLog = true;
                    }

                    // Fields are 16-bit big-endian, high byte first. Angles are cast to short to
                    // keep the sign and then divided by 10: 0x03 0x84 gives 900, shown as 90.0,
                    // and 0xFF 0x9C gives -100, shown as -10.0. Distances and sizes are read with
                    // Convert.ToInt32, which accepts the full 0–65535. OSSD is 1 only when bit 0 of
                    // both byte 29 and byte 31 is set.
                    var logLine = System.DateTime.Now.ToString("HH:mm:ss.fff")
                            + ": AUX1:" + ((bytes[30]) & 1)
                            + "  OSSD:" + ((bytes[29]) & 1 & ((bytes[31]) & 1)) +
                            "\n"
                            + "M2危险:"
                            + "起始角度:" + (((short)((short)bytes[34] << 8 | bytes[35])) / 10.0)
                            + "距离:" + (Convert.ToInt32(((bytes[36] << 8) | bytes[37]))) +
                            "终止角度:" + (((short)((short)bytes[38] << 8 | bytes[39])) / 10.0)
                            + "距离:" + (Convert.ToInt32(((bytes[40] << 8) | bytes[41])))
                            + "\n"
                            + "尺寸:" + Convert.ToInt32((bytes[42] << 8) | bytes[43]).ToString()
                            + "检测状态" + ((bytes[32]) & 1).ToString() +
                            "\n"

                            + "M2警戒:"
                            + "起始角度:" + (((short)((short)bytes[64] << 8 | bytes[65])) / 10.0)
                            + "距离:" + Convert.ToInt32((bytes[66] << 8) | bytes[67]).ToString()
                            + "终止角度:" + (((short)((short)bytes[68] << 8 | bytes[69])) / 10.0)
                            + "距离:" + (Convert.ToInt32(((bytes[70] << 8) | bytes[71])))
                            + "\n"
                            + "尺寸:" + Convert.ToInt32((bytes[72] << 8) | bytes[73]).ToString()
                            + "检测状态" + ((bytes[33]) & 1).ToString() +
                            "\n"
                            + "M4危险:"
                            + "起始角度:" + ((double)(short)((short)bytes[156] << 8 | bytes[157]) / 10.0)
                            + "距离:" + Convert.ToInt32((bytes[158] << 8) | bytes[159]).ToString()
                            + "终止角度:" + ((double)(short)((short)bytes[160] << 8 | bytes[161]) / 10.0)
                            + "距离:" + Convert.ToInt32((bytes[162] << 8) | bytes[163]).ToString()
                            + "\n"
                            + "尺寸:" + Convert.ToInt32((bytes[164] << 8) | bytes[165]).ToString()
                            + "检测状态" + ((bytes[154]) & 1).ToString() +
                            "\n"
                            + "M4警戒:"
                            + "起始角度:" + ((double)(short)((short)bytes[186] << 8 | bytes[187]) / 10.0)
                            + "距离:" + Convert.ToInt32((bytes[188] << 8) | bytes[189]).ToString()
                            + "终止角度:" + ((double)(short)((short)bytes[190] << 8 | bytes[191]) / 10.0)
                            + "距离:" + (Convert.ToInt32(((bytes[192] << 8) | bytes[193])))
                            + "\n"
                            + "尺寸:" + Convert.ToInt32((bytes[194] << 8) | bytes[195]).ToString()
                            + "检测状态" + ((bytes[155]) & 1).ToString() +
                            "\n";
                    // The line always goes to the text log below, but reaches the on-screen
                    // LogLines list only when appendToLog is set, and ListBoxEnd is called right
                    // after that addition.
                    if (appendToLog)
                    {
                        MainVM.LogLines.Add(logLine);
                        ListBoxEnd();
                    }

                    IXRALIN.ViewModel.Common.ReadAndWritetxt.Instance.Info(logLine);
                    // path1 follows bit 0 of byte 30, the AUX1 value in the log line, and path3
                    // follows the same two-byte OSSD test as the log line.
                    if (((bytes[30]) & 1) == 1)
                    {
                        path1.Foreground = 资源.LS01Color.LightGreen;
                    }
                    else
                    {
                        path1.Foreground = 资源.LS01Color.LightGray;
                    }

                    if (((bytes[29]) & 1 & ((bytes[31]) & 1)) == 0)
                    {
                        path3.Foreground = 资源.LS01Color.LightGray;
                    }
                    else
                    {
                        path3.Foreground = 资源.LS01Color.LightGreen;
                    }
                });
            });
        }

        private void Rlimitnumber5(object? sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true discards the typed text, so a character passes only when
            // LimitInputInt finds no non-digit in it; sender is cast to TextBox, so the handler
            // must be attached to a TextBox.
            e.Handled = LimitInputInt(e.Text, ((TextBox)sender).Text, ((TextBox)sender).CaretIndex);
        }


        //判断用户输入是否是限制之外的字符串
        private bool LimitInputInt(string input, string textBox, int caretIndex)
        {
            //正则表达式
            Regex regex = new Regex(@"[^0-9]+");
            // Only input is tested: "7" gives false and is accepted, while "7a" or "-" matches
            // [^0-9], gives true and is blocked.
            return regex.IsMatch(input);
        }

        /// <summary>
        /// Closes the serial port after a receive error: the port's open/close handler
        /// (OpenAndClose).
        /// </summary>
        public void ToggleSerialPort()
        {
            // OpenAndClose receives null sender and args here, so it must not depend on them.
            OpenAndClose(null, null);
        }

        /// <summary>
        /// Stops real-time monitoring after a receive error, as Button_Click's stop branch does.
        /// </summary>
        private void StopButton_OnClick(object sender, RoutedEventArgs e)
        {
            MainVM.RealTimeScanning = false;
            CloseRealTimeScanning();
        }

        /// <summary>
        /// These two handlers differ only in the combo box whose drop-down they open:
        /// ComboBoxOutputForm1 here, ComboBoxOutputForm2 below.
        /// </summary>
        private void ComboBoxItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ComboBoxOutputForm1.IsDropDownOpen = true;
        }

        private void ComboBoxItem_MouseLeftButtonDown1(object sender, MouseButtonEventArgs e)
        {
            this.ComboBoxOutputForm2.IsDropDownOpen = true;
        }

        /// <summary>
        /// Same port refresh as FillPortNames.
        /// </summary>
        private void RefreshPortNames()
        {
            // With no ports the list is emptied and PortNumber keeps its current text; otherwise
            // the first port is selected, even if another one was chosen before.
            var ports = System.IO.Ports.SerialPort.GetPortNames();
            PortNumber.ItemsSource = ports;
            if (ports is { Length: > 0 })
            {
                PortNumber.Text = ports[0];
            }
        }
    }
}

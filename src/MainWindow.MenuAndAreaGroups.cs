using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using IXRALIN.ViewModel;
using IXRALIN.ViewModel.Common;

namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 调试窗口，打开期间由运行状态帧刷新，关闭后为null
        /// </summary>
        资源.RealTimeShow realTimeShow;

        #region 输入限制
        /// <summary>
        /// 限制只能输入非负数（数字和一个小数点）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Rlimitnumber1(object sender, TextCompositionEventArgs e)
        {
            // The boxes take counts, limits, serial numbers and calibration factors, which are
            // never negative; the voltage factors (V_K) carry two decimals, so one '.' is let in.
            TextBox textBox = sender as TextBox;
            bool point = textBox != null && textBox.Text.Contains(".");
            foreach (char c in e.Text)
            {
                if (c >= '0' && c <= '9')
                {
                    continue;
                }
                if (c == '.' && !point)
                {
                    point = true;
                    continue;
                }
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// 限制只能输入整数（数字，负号只能在开头）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Rlimitnumber2(object sender, TextCompositionEventArgs e)
        {
            // The start and end angles are whole degrees from -45 to 225, so only digits and one
            // leading minus sign are accepted.
            TextBox textBox = sender as TextBox;
            foreach (char c in e.Text)
            {
                if (c >= '0' && c <= '9')
                {
                    continue;
                }
                if (c == '-' && textBox != null && textBox.CaretIndex == 0 && !textBox.Text.Contains("-"))
                {
                    continue;
                }
                e.Handled = true;
                return;
            }
        }
        #endregion

        #region 区域4（背景区域）
        private void CheckBox4_Click(object sender, RoutedEventArgs e)
        {
            if (MainVM.CheckBox4)
            {
                RegionPath[(int)DrawRegion.BackgroundRegion].Visibility = Visibility.Visible;
            }
            else
            {
                // Hiding the zone also clears its radio button, so a hidden zone is never the one
                // being drawn.
                MainVM.RadioButton4IsChecked = false;
                RegionPath[(int)DrawRegion.BackgroundRegion].Visibility = Visibility.Collapsed;
            }
        }

        private void RadioButton4_Click(object sender, RoutedEventArgs e)
        {
            if (MainVM.RadioButton4IsChecked)
            {
                MainVM.CheckBox4 = true;
                RegionPath[(int)DrawRegion.BackgroundRegion].Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 写背景区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteBackground_Click(object sender, RoutedEventArgs e)
        {
            if (LoginMenuItem.Header == FindResource("Login")) { Login(); return; }
            if (!IsConnected()) { return; }
            // The code names no register for the background zone, so its start register is the
            // App.config setting BackgroundRegionRegister.
            if (!MainViewModel.GetRegister("BackgroundRegionRegister", out ushort address))
            {
                资源.MessageBox.Warning(FindResource("DataWriteFailure"));
                return;
            }
            byte[] data = GetByteArray(DataToArrayList(DrawRegion.BackgroundRegion), DrawRegion.BackgroundRegion);
            MainVM.Button2IsEnable = false;
            MainVM.Button3IsEnable = false;
            // Same chunked write and read-back as the zone writes; an address other than 3000 or
            // 7530 ends the chain with the result message and re-enables the buttons.
            WritePortData(data, address.ToString("X"));
        }

        /// <summary>
        /// 读背景区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadBackground_Click(object sender, RoutedEventArgs e)
        {
            if (!IsConnected()) { return; }
            if (!MainViewModel.GetRegister("BackgroundRegionRegister", out ushort address))
            {
                资源.MessageBox.Warning(FindResource("ReadFailure"));
                return;
            }
            MainVM.Button2IsEnable = false;
            MainVM.Button3IsEnable = false;
            // The read replaces the zone, so a clear entry goes before the figure DrawReadRegion adds.
            // DrawReadRegion's BackgroundRegion branch draws it, shows ReadOK and re-enables the buttons.
            FigureAndColor clear = new FigureAndColor(DrawRegion.BackgroundRegion, null);
            Revocation.Add(clear);
            if (ReadRegionAt(address, DrawRegion.BackgroundRegion, false) == null)
            {
                Revocation.Remove(clear);
                MainVM.Button2IsEnable = true;
                MainVM.Button3IsEnable = true;
                资源.MessageBox.Warning(FindResource("ReadFailure"));
            }
        }

        /// <summary>
        /// 读取内存区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button4_Click(object sender, RoutedEventArgs e)
        {
            if (Type.SelectedIndex == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Like ReadRegion1Zone, a full read starts the undo history afresh.
                    Revocation.Clear();
                    ReverseRevocation.Clear();
                    bool allRead = ReadMemoryRegion1Zone() & ReadMemoryRegion2Zone();
                    if (Model.Lidar.LidarType == ProductTypeEnum.AGV || Model.Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
                    {
                        allRead = allRead & ReadMemoryRegion3Zone();
                    }
                    if (allRead)
                    {
                        资源.MessageBox.Success((string)FindResource("ReadOK"));
                        return;
                    }
                }
                资源.MessageBox.Warning(FindResource("ReadFailure"));
            }
            else
            {
                if (ICommunication == null || !ICommunication.IsOpen()) { return; }
                MainVM.Button2IsEnable = false;
                MainVM.Button3IsEnable = false;
                // flag2 makes DrawReadRegion chain the memory zones 0xEA60, 0xEC7C (60540) and 0xEE98
                // (61080); the chain ends with ReadOK after zone 3.
                if (ReadRegionAt(0xEA60, DrawRegion.backstageReading, true) == null)
                {
                    MainVM.Button2IsEnable = true;
                    MainVM.Button3IsEnable = true;
                    资源.MessageBox.Warning(FindResource("ReadFailure"));
                }
            }
        }
        #endregion

        #region 区域组
        /// <summary>
        /// 选择区域组 R1~R16
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Bank is 1-based: R1 selects bank 1, R16 bank 16. Reads and writes use it from then on.
            int index = Array.IndexOf(BankRadioButtons(), sender);
            if (index != -1)
            {
                Bank = index + 1;
            }
        }

        /// <summary>
        /// 上一个区域组
        /// </summary>
        private void PreviousBank_Click(object sender, RoutedEventArgs e)
        {
            if (Bank > 1)
            {
                SwitchArea(Bank - 1);
            }
        }

        /// <summary>
        /// 下一个区域组
        /// </summary>
        private void NextBank_Click(object sender, RoutedEventArgs e)
        {
            if (Bank < Region1RegisterAddress.Length)
            {
                SwitchArea(Bank + 1);
            }
        }

        /// <summary>
        /// 切换到区域组 area（从1开始）
        /// </summary>
        /// <param name="area"></param>
        public void SwitchArea(int area)
        {
            // The address tables hold sixteen banks; anything else, such as an unselected group
            // (-1 + 1 = 0), leaves the bank as it is.
            if (area < 1 || area > Region1RegisterAddress.Length)
            {
                return;
            }
            Bank = area;
            Application.Current?.Dispatcher.Invoke(new Action(() =>
            {
                RadioButton radioButton = BankRadioButtons()[area - 1];
                // Setting IsChecked raises no Click, so RadioButton_Click does not run again.
                radioButton.IsChecked = true;
                radioButton.BringIntoView();
            }));
        }

        private RadioButton[] BankRadioButtons()
        {
            return new RadioButton[] { R1, R2, R3, R4, R5, R6, R7, R8, R9, R10, R11, R12, R13, R14, R15, R16 };
        }

        /// <summary>
        /// 读取当前激活的区域分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TheCurrentlyActiveAreaGroupClick(object sender, RoutedEventArgs e)
        {
            if (!IsConnected()) { return; }
            // The registers TheCurrentlyActiveAreaGroupWriteClick writes: 40005 on LS01_SF_V2,
            // which holds the group one higher, and 15640 on the other types.
            byte[] data;
            if (Model.Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                data = ICommunication.Read(3, (ushort)40005, 1);
            }
            else
            {
                data = ICommunication.Read(3, (ushort)15640, 1);
            }
            if (data == null)
            {
                资源.MessageBox.Warning(FindResource("ReadFailure"));
                return;
            }
            int group = (data[0] << 8) | data[1];
            if (Model.Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                group = group - 1;
            }
            if (group < 0)
            {
                资源.MessageBox.Warning(FindResource("ReadFailure"));
                return;
            }
            // The setter hands group + 1 to SwitchArea, so the bank view follows the device.
            MainVM.TheCurrentlyActiveAreaGroup = group;
            资源.MessageBox.Success(FindResource("ReadOK"));
        }
        #endregion

        #region 自动绘图
        /// <summary>
        /// 停止自动绘图，保留绘制的区域
        /// </summary>
        private void StopAutoClick(object sender, RoutedEventArgs e)
        {
            AutoStopOrCancel = true;
            // Auto loops while AutoVisibility is Visible and commits the last outline on stop.
            MainVM.AutoVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 取消自动绘图，放弃绘制的区域
        /// </summary>
        private void CancelAutoClick(object sender, RoutedEventArgs e)
        {
            AutoStopOrCancel = false;
            MainVM.AutoVisibility = Visibility.Collapsed;
        }
        #endregion

        #region 实时监控、调试
        /// <summary>
        /// 清空日志
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            MainVM.LogClearCommand.Execute(null);
        }

        /// <summary>
        /// 展开实时数据面板
        /// </summary>
        private void RealTimeButtonLeftClick(object sender, RoutedEventArgs e)
        {
            RealTimeGrid.Visibility = Visibility.Visible;
            RealTimeButtonLeft.Visibility = Visibility.Hidden;
            RealTimeButtonRight.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 收起实时数据面板
        /// </summary>
        private void RealTimeButtonRightClick(object sender, RoutedEventArgs e)
        {
            RealTimeGrid.Visibility = Visibility.Collapsed;
            RealTimeButtonRight.Visibility = Visibility.Hidden;
            // As in Button_Click, the open button is offered only while monitoring runs.
            if (IsMonitoringRead)
            {
                RealTimeButtonLeft.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 展开调试面板（管理员）
        /// </summary>
        private void DebugButtonRightClick(object sender, RoutedEventArgs e)
        {
            LogInitialAngle.Text = LeftAngle.ToString();
            LogTerminationAngle.Text = RightAngle.ToString();
            DebugFrame.Visibility = Visibility.Visible;
            DebugButtonRight.Visibility = Visibility.Hidden;
            DebugButtonLeft.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 收起调试面板
        /// </summary>
        private void DebugButtonLeftClick(object sender, RoutedEventArgs e)
        {
            DebugFrame.Visibility = Visibility.Collapsed;
            DebugButtonLeft.Visibility = Visibility.Hidden;
            // The open button is admin-only, as after login and logout.
            if (IsAdmin)
            {
                DebugButtonRight.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 设置测距日志的起止角度
        /// </summary>
        private void SetLogAngleClick(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(LogInitialAngle.Text, out double left) || !double.TryParse(LogTerminationAngle.Text, out double right))
            {
                资源.MessageBox.Show((string)FindResource("TheFormatOfTheInputIsIncorrect"));
                return;
            }
            // The log indexes beam angle * 2 + 90, so -45 is beam 0 and 224.5 the last of 540.
            if (left < -45 || right > 224.5)
            {
                资源.MessageBox.Show((string)FindResource("TheAngleLimitIs-45-225"));
                return;
            }
            if (left > right)
            {
                资源.MessageBox.Show((string)FindResource("TheStartingAngleCannotBeGreaterThanTheEndingAngle"));
                return;
            }
            LeftAngle = left;
            RightAngle = right;
        }

        /// <summary>
        /// 打开调试窗口
        /// </summary>
        private void OpenDebugWindowClick(object sender, RoutedEventArgs e)
        {
            if (realTimeShow != null)
            {
                realTimeShow.Activate();
                return;
            }
            // The running-status reads feed realTimeShow while it is set; closing the window sets
            // it back to null.
            realTimeShow = new 资源.RealTimeShow(null);
            realTimeShow.Closed += (o, args) => realTimeShow = null;
            realTimeShow.Owner = this;
            realTimeShow.Show();
        }
        #endregion

        #region 参数设置
        private void ResponseTime_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // An editable ComboBox updates its Text only after the selection, so the picked value
            // is handed to the view model here.
            if (TryGetSelectedNumber(e, out int value))
            {
                MainVM.ResponseTime = value;
            }
        }

        private void RecoveryTime_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (TryGetSelectedNumber(e, out int value))
            {
                MainVM.RecoveryTime = value;
            }
        }

        private bool TryGetSelectedNumber(SelectionChangedEventArgs e, out int value)
        {
            value = 0;
            return e.AddedItems.Count != 0 && int.TryParse(((ComboBoxItem)e.AddedItems[0]).Content.ToString(), out value);
        }
        #endregion

        #region 菜单
        /// <summary>
        /// 下载，使写入的设置生效
        /// </summary>
        private void Download(object sender, RoutedEventArgs e)
        {
            if (LoginMenuItem.Header == FindResource("Login")) { Login(); return; }
            if (!IsConnected()) { return; }
            Down(null);
        }

        /// <summary>
        /// 下载，完成后执行after（为null时提示结果）
        /// </summary>
        /// <param name="after"></param>
        private void Down(Action after)
        {
            new Task(() =>
            {
                try
                {
                    int type = 0;
                    Application.Current?.Dispatcher.Invoke(new Action(() =>
                    {
                        type = Type.SelectedIndex;
                        MainVM.WaitingForText = FindResource("Downloading").ToString();
                        MainVM.WaiitingAnimationIsLoad = true;
                    }));
                    // The device may drop off USB while it applies the settings; isDownLoad keeps
                    // the login and the controls through that.
                    isDownLoad = true;
                    bool sent = ICommunication != null && WriteDeviceCommand("DownloadCommand");
                    if (sent && type == 0)
                    {
                        // As after the zone write: close, wait, and let HID reopen on the next
                        // request.
                        HID.Instance.CloseDevice();
                        Thread.Sleep(SoftwareVersion.CompareTo(new Version("1.0.10")) >= 0 ? 2000 : 10000);
                    }
                    isDownLoad = false;
                    Application.Current?.Dispatcher.Invoke(new Action(() =>
                    {
                        MainVM.WaitingForText = "";
                        MainVM.WaiitingAnimationIsLoad = false;
                    }));
                    if (!sent)
                    {
                        Application.Current?.Dispatcher.Invoke(new Action(() => 资源.MessageBox.Warning(FindResource("DataWriteFailure"))));
                        return;
                    }
                    if (after != null)
                    {
                        after();
                    }
                    else
                    {
                        Application.Current?.Dispatcher.Invoke(new Action(() => 资源.MessageBox.Success(FindResource("WriteDataSuccessfully"))));
                    }
                }
                catch (Exception ex)
                {
                    isDownLoad = false;
                    ReadAndWritetxt.Instance.Debug(ex.ToString());
                    Application.Current?.Dispatcher.Invoke(new Action(() =>
                    {
                        MainVM.WaitingForText = "";
                        MainVM.WaiitingAnimationIsLoad = false;
                    }));
                }
            }).Start();
        }

        /// <summary>
        /// 自适应
        /// </summary>
        private void AdaptiveClick(object sender, RoutedEventArgs e)
        {
            if (LoginMenuItem.Header == FindResource("Login")) { Login(); return; }
            if (!IsConnected()) { return; }
            MainVM.WaitingForText = "适应中";
            MainVM.WaiitingAnimationIsLoad = true;
            new Task(() =>
            {
                bool sent = false;
                try
                {
                    sent = WriteDeviceCommand("AdaptiveCommand");
                }
                catch (Exception ex)
                {
                    ReadAndWritetxt.Instance.Debug(ex.ToString());
                }
                Application.Current?.Dispatcher.Invoke(new Action(() =>
                {
                    MainVM.WaitingForText = "";
                    MainVM.WaiitingAnimationIsLoad = false;
                    if (sent)
                    {
                        资源.MessageBox.Success(FindResource("WriteDataSuccessfully"));
                    }
                    else
                    {
                        资源.MessageBox.Warning(FindResource("DataWriteFailure"));
                    }
                }));
            }).Start();
        }

        /// <summary>
        /// 复位并重启
        /// </summary>
        private void ResetAndRestartClick(object sender, RoutedEventArgs e)
        {
            if (LoginMenuItem.Header == FindResource("Login")) { Login(); return; }
            if (!IsConnected()) { return; }
            if (!资源.MessageBox.Ask("是否复位并重启雷达？"))
            {
                return;
            }
            // On USB the restart drops the device, and USBMove then logs out and disables the
            // controls, since isDownLoad is not set here.
            if (WriteDeviceCommand("ResetAndRestartCommand"))
            {
                资源.MessageBox.Success(FindResource("WriteDataSuccessfully"));
            }
            else
            {
                资源.MessageBox.Warning(FindResource("DataWriteFailure"));
            }
        }

        /// <summary>
        /// 写设备命令
        /// </summary>
        /// <param name="key">App.config 中命令值的键</param>
        private bool WriteDeviceCommand(string key)
        {
            // The code names neither the command register nor the codes for download, adaptive
            // and reset, so both are App.config settings.
            if (!MainViewModel.GetRegister("CommandRegister", out ushort address) || !MainViewModel.GetRegister(key, out ushort code))
            {
                return false;
            }
            return ICommunication.Write(address, 1, new byte[] { (byte)(code >> 8), (byte)code });
        }

        /// <summary>
        /// 当前通讯方式是否已连接，未连接时提示
        /// </summary>
        private bool IsConnected()
        {
            // HID reopens the device on demand, so USB counts as connected while its button
            // offers Close.
            if (ICommunication != null && (Type.SelectedIndex == 0 ? USB.Content == FindResource("Close") : ICommunication.IsOpen()))
            {
                return true;
            }
            资源.MessageBox.Info(FindResource("TheLiderHasntBeenConnectedYet").ToString());
            return false;
        }

        /// <summary>
        /// 导入区域
        /// </summary>
        private void RegionalImportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = FindResource("SetupFile").ToString();
                if (!openFileDialog.ShowDialog().GetValueOrDefault())
                {
                    return;
                }
                string text = File.ReadAllText(openFileDialog.FileName);
                string[] parts = text.Split(':');
                // The file RegionExportClick writes: the three zones separated by ':'.
                if (parts.Length != 3)
                {
                    资源.MessageBox.Warning(FindResource("OpenFileError"));
                    return;
                }
                DrawRegion[] regions = { DrawRegion.Region1, DrawRegion.Region2, DrawRegion.Region3 };
                for (int k = 0; k < regions.Length; k++)
                {
                    string[] values = parts[k].Split(',');
                    byte[] data = new byte[DoubleAzimuthResolution];
                    for (int i = 0; i < values.Length && i < data.Length; i++)
                    {
                        // Base 16 matches the "X2" format RegionExportClick and SaveClick write.
                        data[i] = Convert.ToByte(values[i], 16);
                    }
                    // The imported zone replaces the drawn one.
                    Revocation.Add(new FigureAndColor(regions[k], null));
                    ArrayToRegion(data, regions[k]);
                }
                ReverseRevocation.Clear();
                LightUndoRedoIcons();
            }
            catch (Exception ex)
            {
                ReadAndWritetxt.Instance.Debug(ex.ToString());
                资源.MessageBox.Warning(FindResource("OpenFileError"));
            }
        }

        /// <summary>
        /// 导出区域
        /// </summary>
        private void RegionExportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The zone part of SaveClick's file: zones 1, 2 and 3 as two-digit hex bytes
                // separated by ',', the zones separated by ':'.
                byte[] region1 = GetByteArray(DataToArrayList(DrawRegion.Region1), DrawRegion.Region1);
                byte[] region2 = GetByteArray(DataToArrayList(DrawRegion.Region2), DrawRegion.Region2);
                byte[] region3 = GetByteArray(DataToArrayList(DrawRegion.Region3), DrawRegion.Region3);
                string saveText = string.Join(",", region1.Select(b => b.ToString("X2"))) + ":"
                    + string.Join(",", region2.Select(b => b.ToString("X2"))) + ":"
                    + string.Join(",", region3.Select(b => b.ToString("X2")));
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = FindResource("SetupFile").ToString();
                if (saveFileDialog.ShowDialog().GetValueOrDefault())
                {
                    File.WriteAllText(saveFileDialog.FileName, saveText);
                }
            }
            catch (Exception ex)
            {
                ReadAndWritetxt.Instance.Debug(ex.ToString());
            }
        }
        #endregion

        #region TCP
        /// <summary>
        /// The scanner's TCP link, apart from ModBusTCP.Instance, which the SF_V2 bench uses for
        /// its motion stage.
        /// </summary>
        private readonly ModBusTCP ScannerTCP = new ModBusTCP();

        /// <summary>
        /// 连接/断开TCP
        /// </summary>
        private void TCPConnect(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ScannerTCP.IsOpen())
                {
                    // The scanner comes from the scan list (ResultListSelected sets IP) and the
                    // port from the TCPPort box.
                    if (string.IsNullOrEmpty(MainVM.IP))
                    {
                        资源.MessageBox.Show((string)FindResource("TheInputCannotBeEmpty"));
                        return;
                    }
                    ScannerTCP.IpAddress = MainVM.IP;
                    // A port that is not a number, or no connection in time, throws into the catch
                    // below.
                    ScannerTCP.Port = Convert.ToInt32(TCPPort.Text);
                    ScannerTCP.Open();
                    ICommunication = ScannerTCP;
                    MainVM.Communication = ICommunication;

                    // The same order as OpenAndClose: type, then the version register chosen by
                    // type, then the settings.
                    ReadLidarTypePort();
                    IsEnabledTrue();
                    PortReadSoftwareVersion();

                    ReadSetAnalyzeOfSerialPort();

                    Connect.SetResourceReference(ContentProperty, "Close");
                }
                else
                {
                    IsEnabledFalse();
                    ScannerTCP.Close();
                    Connect.SetResourceReference(ContentProperty, "Open");
                }
            }
            catch (Exception ex)
            {
                ReadAndWritetxt.Instance.Debug(ex.ToString());
                if (!ScannerTCP.IsOpen())
                {
                    资源.MessageBox.Warning(FindResource("ConnectionFailure"));
                }
            }
        }
        #endregion
    }
}

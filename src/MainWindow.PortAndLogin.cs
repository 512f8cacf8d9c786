/*
 * Connects the main window to a lidar over a serial Modbus port or an HID link, reads the device
 * type and firmware version, handles login and password changes, and turns numeric shape input
 * into drawn regions. Opening the port reads the type first, because the register used for the
 * version depends on Lidar.LidarType; both links parse versions with ParseVersion. The serial path
 * reads through ICommunication, while the HID path builds frames starting 0xF4 0x01, passes them
 * to CRC.CRC16 and sends them with HID.Instance.Send, taking the value from reply bytes 6 and 7.
 * The drawing handlers mirror polar angles, scale radii by 1/40 and add confirmed figures to
 * Revocation.
 */
using IXRALIN.Model;
using IXRALIN.Tool;
using IXRALIN.ViewModel;
using IXRALIN.ViewModel.Common;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary> 
    public partial class MainWindow : Window
    {
        #region "初始化"

        DispatcherTimer dtime1 = new DispatcherTimer();
        DispatcherTimer dtime2 = new DispatcherTimer();
        DispatcherTimer dtime3 = new DispatcherTimer();


        /// <summary>
        /// Reads the device type over the serial connection and sets it in Lidar and MainVM,
        /// mirroring ReadLidarType on the HID link. It must run before PortReadSoftwareVersion,
        /// which picks its register from the type set here. A null reply leaves the type unchanged
        /// and skips ToggleLidarType.
        /// </summary>
        private void ReadLidarTypePort()
        {
            // 17673 is 0x4509, the same register that ReadLidarType addresses in its HID frame.
            // Both read one register, with 4 as the leading argument here and 4 after the MCU id
            // there.
            byte[] buffer = ICommunication.Read((byte)4, (ushort)17673, 1);
            if (buffer == null)
                return;
            // A dialog appears when the type selected in the tool disagrees with the one the
            // device reports, for example when AGV is selected but the device answers 0. The
            // value is big-endian 16-bit, as in ReadLidarType; 0x0102 is the only code here that
            // needs the high byte.
            switch ((buffer[0] << 8) | buffer[1])
            {
                case 0:
                    if (Lidar.LidarType == ProductTypeEnum.AGV)
                        Application.Current?.Dispatcher.Invoke(new Action(() =>
                        {
                            IXRALIN.资源.MessageBox.Show(FindResource("TheSelectedVersion").ToString());
                        }));
                    // In each case both Lidar.LidarType and MainVM.LidarType get the new type, so
                    // Lidar and the view model stay in step.
                    Lidar.LidarType = ProductTypeEnum.Basics;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
                case 1:
                    if (Lidar.LidarType == ProductTypeEnum.Basics)
                    {
                        IXRALIN.资源.MessageBox.Show((FindResource("TheSelectedVersion").ToString()));
                    }
                    Lidar.LidarType = ProductTypeEnum.BasicsMIMO;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
                case 2:
                    if (Lidar.LidarType == ProductTypeEnum.AGV)
                    {
                        IXRALIN.资源.MessageBox.Show((FindResource("TheSelectedVersion").ToString()));
                    }
                    Lidar.LidarType = ProductTypeEnum.FunctionalSafety;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
                case 0x11:
                    if (Lidar.LidarType == ProductTypeEnum.Basics)
                    {
                        IXRALIN.资源.MessageBox.Show((FindResource("TheSelectedVersion").ToString()));
                    }
                    Lidar.LidarType = ProductTypeEnum.AGV;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
                case 0x0102:
                    Lidar.LidarType = ProductTypeEnum.LS01_SF_V2;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
            }
            // Only the high nibble of the low type byte is passed on: 0x11 gives 1, while 0, 1, 2
            // and 0x0102 give 0. A value outside the cases leaves LidarType unchanged but still
            // reaches this call.
            ToggleLidarType(buffer[1] >> 4);
        }
        /// <summary>
        /// Reads the firmware version over the serial connection and hands the 16-bit value to
        /// ParseVersion. The register depends on Lidar.LidarType, so ReadLidarTypePort must have
        /// run first. For a type outside the listed ones no register is read, and the method
        /// returns false, as it also does on a null reply.
        /// </summary>
        private bool PortReadSoftwareVersion()
        {
            byte[] data = null;
            if (Lidar.LidarType == ProductTypeEnum.FunctionalSafety || Lidar.LidarType == ProductTypeEnum.Basics)
            {
                // 17421 is 0x440D and 17417 below is 0x4409, the same two registers that
                // ReadSoftwareVersion picks on the HID link by CommunicationMCUID.
                data = ICommunication.Read((byte)4, (ushort)17421, 1);
            }
            else if (Lidar.LidarType == ProductTypeEnum.AGV || Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
            {
                data = ICommunication.Read((byte)4, (ushort)17417, 1);
            }
            else if(Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                data = ICommunication.Read((byte)4, (ushort)30009, 1);
            }
            if (data == null)
                return false;
            // The bytes are joined big-endian; for example, 0x1A 0x00 gives 0x1A00, which
            // ParseVersion reads as 3.8.0.
            ParseVersion((ushort)((data[0] << 8) | data[1]));
            return true;
        }
       
        /// <summary>
        /// Toggles the serial connection from one button. When Modbus.Instance is closed, it
        /// configures and opens it and reads the device's state; otherwise it disables the controls
        /// and closes the connection. Any exception in either branch lands in the catch, including
        /// a non-numeric baud rate rejected by Convert.ToInt32.
        /// </summary>
        private void OpenAndClose(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!Modbus.Instance.IsOpen())
                {
                    if (PortNumber.Text == "")
                    {
                        IXRALIN.资源.MessageBox.Show((string)FindResource("TheSerialPortCannotBeEmpty"));
                        return;
                    }
                    // Port name and baud rate come from the text boxes; parity is always None
                    // here.
                    Modbus.Instance.PortName = PortNumber.Text;
                    Modbus.Instance.BaudRate = Convert.ToInt32(BaudRate.Text);
                    Modbus.Instance.Parity = Parity.None;
                    Modbus.Instance.Open();
                    // Modbus.Instance becomes the shared ICommunication and is handed to MainVM.
                    // Every later ICommunication.Read and Write, including the serial password
                    // code below, goes through this port.
                    ICommunication = (Modbus.Instance);
                    MainVM.Communication = ICommunication;

                    // The type is read before the version because PortReadSoftwareVersion chooses
                    // its register from it. The button switches to its close text only after all
                    // these reads finish without throwing.
                    ReadLidarTypePort();
                    IsEnabledTrue();
                    PortReadSoftwareVersion();

                    ReadSetAnalyzeOfSerialPort();

                    ButtonOpenAndClose.SetResourceReference(ContentProperty, "CloseTheSerialPort");
                }
                else
                {
                    // The close branch uses ICommunication rather than Modbus.Instance; the two
                    // are the same object when the port was opened by this method.
                    IsEnabledFalse();
                    ICommunication.Close();
                    ButtonOpenAndClose.SetResourceReference(ContentProperty, "OpenTheSerialPort");
                }
            }
            catch(System.Exception ex)
            {
                // A failed connect closes the port again, so the button's "open" matches it.
                if (Modbus.Instance.IsOpen())
                {
                    IsEnabledFalse();
                    Modbus.Instance.Close();
                }
                ButtonOpenAndClose.SetResourceReference(ContentProperty, "OpenTheSerialPort");
                IXRALIN.资源.MessageBox.Warning(FindResource("ConnectionFailure").ToString());
            }
        }
        #endregion
        #region "登录、修改密码"
        /// <summary>
        /// Runs on LoginViewModel.LoginState. It turns the menu item into "Exit" and swaps the icon
        /// text, without granting admin rights.
        /// </summary>
        private void LoginStateChange()
        {
            LoginMenuItem.SetResourceReference(MenuItem.HeaderProperty, "Exit");
            LoginTextBlock.Text = "\xe647";
        }

        /// <summary>
        /// Runs on LoginViewModel.LoginStateadmin. It does the same as LoginStateChange, and also
        /// sets IsAdmin and LS01_SF_V2.IsAdminMode and shows the admin-only controls. ExitLogin
        /// undoes each of these settings.
        /// </summary>
        private void LoginStateChangeAdmin()
        {
            LoginMenuItem.SetResourceReference(MenuItem.HeaderProperty, "Exit");
            LoginTextBlock.Text = "\xe647";
            IsAdmin = true;
            LS01_SF_V2.IsAdminMode = true;
            UpdateRangingSelfDiagnosisVisibility();
            Nolimit.Visibility = Visibility.Visible;
            Temperature.Visibility = Visibility.Visible;
            MainVM.ItemControlVisibility = Visibility.Visible;
            MainVM.MenuBarVisibiity = Visibility.Visible;
            DebugButtonRight.Visibility = Visibility.Visible;
        }

        private void Login(object sender, RoutedEventArgs e)
        {
            Login();
        }

        /// <summary>
        /// Logs in or out depending on the menu header. To log in, it first refreshes the "user"
        /// registry entry with a hash of a value read from the device. It then shows the login
        /// window with a fresh LoginViewModel whose events call LoginStateChange or
        /// LoginStateChangeAdmin.
        /// </summary>
        private void Login()
        {
            // Header is an object, so == compares references. The test holds while the header was
            // last set from the "Login" resource, as ExitLogin does, and fails after the login
            // handlers set it to "Exit".
            if (LoginMenuItem.Header == FindResource("Login"))
            {
                #region
                // Index 0 uses ReadPasswordWriteRegister, and a false result cancels the login
                // before any window opens. Any other index reads register 15616 through
                // ICommunication instead.
                if (Type.SelectedIndex == 0)
                {
                    if(!ReadPasswordWriteRegister())
                    {
                        return;
                    }
                }
                else
                {
                    // If the serial port is closed, or the read returns null, the registry keeps
                    // its earlier hash and the login window still opens.
                    if (ICommunication.IsOpen())
                    {
                        // 15616 is 0x3D00, the register that ReadPassword and WritePassword
                        // address in their HID frames. It is read here with 3 as the leading
                        // argument, as in ReadPassword's frame.
                        byte[] data = ICommunication.Read((byte)3, (ushort)15616, 1);
                        if (data != null)
                        {
                            // The register value is stored as decimal text before hashing. For
                            // example, bytes 0x04 0xD2 give "1234", which is then passed to
                            // HashPassword.
                            string result = ((data[0] << 8) | data[1]).ToString();
                            ReadWrite.Registry_Set("user", ChangePasswordViewModel.HashPassword(result));
                        }
                    }
                }

                #endregion

                LoginViewModel vm = new LoginViewModel();
                vm.LoginState += LoginStateChange;
                vm.LoginStateadmin += LoginStateChangeAdmin;
                // When WindowManager.CanOpen refuses, no dialog is shown, but the timer start
                // below still runs.
                if (WindowManager.CanOpen("Login"))
                {
                    Window w = (Window)Activator.CreateInstance(WindowManager.GetWindowType("Login"));
                    w.DataContext = vm;
                    w.ShowDialog();
                }
                // ShowDialog blocks, so logoutTimer starts only after the login window closes.
                // ExitLogin stops it again.
                logoutTimer.Start();
            }
            else
            {
                ExitLogin();
            }
        }
        /// <summary>
        /// Returns the window to the logged-out state. It hides every admin-only control that
        /// LoginStateChangeAdmin shows, clears IsAdmin and IsAdminMode, restores the "Login" header
        /// and icon text, and stops logoutTimer.
        /// </summary>
        private void ExitLogin()
        {
            MainVM.MenuBarVisibiity = Visibility.Hidden;
            IsAdmin = false;
            LS01_SF_V2.IsAdminMode = false;
            UpdateRangingSelfDiagnosisVisibility();
            Nolimit.Visibility = Visibility.Hidden;
            Temperature.Visibility = Visibility.Hidden;
            MainVM.ItemControlVisibility = Visibility.Hidden;
            DebugButtonRight.Visibility = Visibility.Hidden;
            LoginMenuItem.SetResourceReference(MenuItem.HeaderProperty, "Login");
            LoginTextBlock.Text = "\xe612";
            logoutTimer.Stop();
        }
        /// <summary>
        /// MainMouseMove sets time back to 0 on every mouse move it handles.
        /// </summary>
        int time = 0;
        #endregion


        private void MainMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            time = 0;
        }

        /// <summary>
        /// Handles a line from the numeric plotting dialog, given as two polar points A and B. It
        /// converts them to canvas points, then either commits a line figure for the selected
        /// region or redraws the live preview.
        /// </summary>
        private void DrawLine(Object sender, DrawLineEvent e)
        {
            // Equal endpoints would give a zero-length line, so the event is ignored.
            if (e.LineBR == e.LineAR && e.LineBQ == e.LineAQ)
                return;

            // Angles are mirrored about 180 degrees, and 360 is added to negative results. For
            // example, 30 becomes 150, and 200 becomes -20 and then 340. The event's own fields
            // are overwritten, so the same event object must not pass through here twice.
            e.LineAQ = 180.0 - e.LineAQ;
            e.LineBQ = 180.0 - e.LineBQ;
            if (e.LineBQ < 0)
                e.LineBQ += 360;
            if (e.LineAQ < 0)
                e.LineAQ += 360;

            Point start;
            Point end;
            // Radii are divided by 40 to get canvas units, and angles are converted from degrees
            // to radians, before ConvertPolarToCartesian. Every shape handler here uses the same
            // scale.
            start = Conversion.ConvertPolarToCartesian(e.LineAR / 40, e.LineAQ / 180.0 * Math.PI);
            end = Conversion.ConvertPolarToCartesian(e.LineBR / 40, e.LineBQ / 180.0 * Math.PI);
            int currentRegion = TheCurrentlySelectedArea;
            // When IsConfirmed is true, the figure is committed to Revocation; when false, only the
            // RealTimePath preview is redrawn.
            if (e.IsConfirmed)
            {
                // With no region selected (-1), a confirmed line is not stored, but the preview is
                // still removed.
                if (currentRegion != -1)
                {
                    FillColor = COLOR[currentRegion];
                    var paths = new List<GraphicsAndOperations>
                    {
                        new GraphicsAndOperations(true, IntersectsLine(start, end))
                    };
                    Revocation.Add(new FigureAndColor((DrawRegion)currentRegion, paths));
                    DrawRevocation(Revocation);
                }
                canvas.Children.Remove(RealTimePath);
                // ReverseRevocation is cleared after every confirmed figure, even when nothing was
                // added to Revocation.
                ReverseRevocation.Clear();
            }
            else
            {
                if (TheCurrentlySelectedArea != -1)
                {
                    FillColor = COLOR[TheCurrentlySelectedArea];
                }

                Point[] ends = new Point[2];
                ends[0] = start;
                ends[1] = end;
                canvas.Children.Remove(RealTimePath);
                // The two endpoints go through Drawpolygons2 and DrawPath to make a new preview
                // path. The old preview is removed first so it does not stay on the canvas.
                RealTimePath = DrawPath(Drawpolygons2(ends));
                canvas.Children.Add(RealTimePath);
            }
        }

        //修改密码
        private void PasswordClick(object sender, RoutedEventArgs e)
        {
            // While logged out, the click runs Login instead. Otherwise it opens the
            // change-password dialog, whose action calls ChangePassword with the entered text.
            if (LoginMenuItem.Header == FindResource("Login"))
            {
                Login();
                return;
            }
            ChangePassword changePassword = new ChangePassword();
            ChangePasswordViewModel vm = new ChangePasswordViewModel();
            changePassword.DataContext = vm;
            vm.action += ChangePassword;
            changePassword.ShowDialog();
        }

        /// <summary>
        /// Reads the password register over HID. The frame carries CommunicationMCUID, 3, register
        /// 0x3D00 and count 1, ends in two zero bytes, and is given to CRC.CRC16 by ref before
        /// sending. The 16-bit value is taken from reply bytes 6 and 7; null means there was no
        /// reply.
        /// </summary>
        private byte[] ReadPassword()
        {
            byte[] data = new byte[] { 0xF4, 0x01, CommunicationMCUID, 3, 0x3D, 0x00, 0x00, 0x01, 0x00, 0x00 };
            CRC.CRC16(ref data);
            byte[] result = HID.Instance.Send(data);
            if (result == null)
            {
                return null;
            }
            byte[] value = new byte[2];
            Array.Copy(result, 6, value, 0, 2);
            return value;
        }

        /// <summary>
        /// Writes the password over HID with a frame carrying 16, register 0x3D00, count 1, byte
        /// count 2 and the value big-endian. It returns the two value bytes from the sent frame,
        /// not from the reply, so ChangePassword can compare them with ReadPassword. Only a null
        /// reply counts as failure.
        /// </summary>
        private byte[] WritePassword(string password)
        {
            // int.Parse throws on non-numeric text, and the byte casts keep only the low 16 bits.
            // For example, 1234 gives 0x04 0xD2, while 70000 (0x11170) gives 0x11 0x70, which is
            // 4464.
            byte[] data = new byte[] { 0xF4, 0x01, CommunicationMCUID, 16, 0x3D, 0x00, 0x00, 0x01, 0x00, 0x02, (byte)(int.Parse(password) >> 8), (byte)int.Parse(password), 0x00, 0x00 };
            CRC.CRC16(ref data);
            byte[] buffer = HID.Instance.Send(data);
            if (buffer == null)
            {
                return null;
            }
            byte[] sent = new byte[2];
            Array.Copy(data, 10, sent, 0, sent.Length);
            return sent;
        }

        /// <summary>
        /// Writes a new password by one of two routes chosen by Type, retrying each write and
        /// read-back up to three times. Index 0 uses WritePassword and ReadPassword, then reloads
        /// the zones through ReadDangerZoneAndWarningZone. Otherwise it writes register 15616
        /// through ICommunication and, on success, stores the new hash as "user".
        /// </summary>
        private void ChangePassword(string password)
        {
            if (Type.SelectedIndex == 0)
            {
                bool success = false;
                // An attempt succeeds only when both calls reply and the two bytes read back equal
                // the two bytes sent. Three failed attempts lead to the failure message.
                for (int i = 0; i < 3; i++)
                {
                    byte[] sent = WritePassword(password);
                    byte[] readBack = ReadPassword();

                    if (sent != null && readBack != null)
                    {
                        bool matches = true;
                        for (int j = 0; j < 2; j++)
                        {
                            if (sent[j] != readBack[j])
                            {
                                matches = false;
                                break;
                            }
                        }
                        if (matches)
                        {
                            success = true;
                            break;
                        }
                    }
                }

                if (success)
                {
                    IXRALIN.资源.MessageBox.Success(FindResource("WriteDataSuccessfully").ToString());
                    ReadDangerZoneAndWarningZone();
                }
                else
                {
                    IXRALIN.资源.MessageBox.Warning(FindResource("DataWriteFailure").ToString());
                }
            }
            else
            {
                // With the serial port closed, nothing is written and no message appears.
                if (ICommunication.IsOpen())
                {
                    bool result = false;
                    for (int i = 0; i < 3; i++)
                    {
                        if (ICommunication.Write((ushort)15616, 1, new byte[] { (byte)(int.Parse(password) >> 8), (byte)int.Parse(password) }))
                        {
                            byte[] data = ICommunication.Read((byte)3, (ushort)15616, 1);
                            if (data != null)
                            {
                                // The comparison uses the full parsed number, so a password above
                                // 65535 never matches the truncated value read back. For example,
                                // 70000 is compared with 4464, and all three attempts fail.
                                if (int.Parse(password) == (data[0] << 8) + data[1])
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                    // The registry hash is updated only after the device has echoed the new value,
                    // so the stored hash matches what the device holds.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (result)
                        {
                            IXRALIN.资源.MessageBox.Success(FindResource("UpdateSuccess").ToString());
                            ReadWrite.Registry_Set("user", ChangePasswordViewModel.HashPassword(password));
                        }
                        else
                        {
                            IXRALIN.资源.MessageBox.Warning(FindResource("UpdateFailure").ToString());
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Tries ReadSet up to three times. On success it stores a hash of settings[3], as decimal
        /// text, under "user" and returns true, so settings must hold at least four entries. If
        /// every try returns null, it shows the TheLiderHasntBeenConnectedYet message and returns
        /// false, which cancels Login.
        /// </summary>
        private bool ReadPasswordWriteRegister()
        {
            int[] settings = null;
            for (int i = 0; i < 3; i++)
            {
                settings = ReadSet();
                if (settings != null)
                {
                    break;
                }
            }

            if (settings == null)
            {
                IXRALIN.资源.MessageBox.Info(FindResource("TheLiderHasntBeenConnectedYet").ToString());
                return false;
            }
            else
            {
                ReadWrite.Registry_Set("user", ChangePasswordViewModel.HashPassword(settings[3].ToString()));
                return true;
            }
        }
        #region "绘图 "
        #region "画图逻辑"
        /// <summary>
        /// The two log handlers swap which of expandLogButton and collapseLogButton is visible, so
        /// exactly one of them shows after either click.
        /// </summary>
        private void ExpandLog_Click(object sender, RoutedEventArgs e)
        {
            expandLogButton.Visibility = Visibility.Hidden;
            collapseLogButton.Visibility = Visibility.Visible;
        }

        private void CollapseLog_Click(object sender, RoutedEventArgs e)
        {
            expandLogButton.Visibility = Visibility.Visible;
            collapseLogButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Each tool button here follows the same steps. It removes RulerPath, clears arrayList,
        /// advances up by one when enter is ahead of it, and sets operation to the chosen tool.
        /// </summary>
        private void AddPolygon_Click(object sender, RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            if (enter > up)
                up++;
            operation = Operation.polygon;
        }

        private void DeletePolygon_Click(object sender, RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            if (enter > up)
                up++;
            operation = Operation.CancelPolygon;
        }

        private void AddCurve_Click(object sender, RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            if (enter > up)
                up++;
            operation = Operation.Curve;
        }

        /// <summary>
        /// Unlike the other tool buttons, choosing the ruler leaves RulerPath on the canvas.
        /// </summary>
        private void Ruler(Object sender, RoutedEventArgs e)
        {
            arrayList.Clear();
            if (enter > up)
                up++;
            operation = Operation.Ruler;
        }

        private void DeleteCurve_Click(object sender, RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            if (enter > up)
                up++;
            operation = Operation.CancelCurve;
        }

        /// <summary>
        /// Handles a rectangle from the numeric plotting dialog, given as a polar anchor point plus
        /// widths to its left and right and a height. A confirmed rectangle is stored as its four
        /// edges for the selected region; an unconfirmed one replaces the live preview.
        /// </summary>
        private void DrawRectangle(Object sender, DrawRectangleEvent e)
        {
            e.RactangleQ = 180.0 - e.RactangleQ;
            if (e.RactangleQ < 0)
                e.RactangleQ += 360;
            Point anchor;
            Point start;
            anchor = Conversion.ConvertPolarToCartesian(e.RactangleR / 40, e.RactangleQ / 180.0 * Math.PI);
            // All lengths are divided by 40. start lies Width1 left of the anchor, and end lies
            // Width2 right of it with Y reduced by Height. With anchor (10,10), Width1 40, Width2
            // 80 and Height 120, start is (9,10) and end is (12,7).
            start = new Point(anchor.X - e.RactangleWidth1 / 40, anchor.Y);
            Point end = new Point(anchor.X + e.RactangleWidth2 / 40, anchor.Y - e.RactangleHeight / 40);
            if (e.IsConfirmed)
            {
                if (TheCurrentlySelectedArea != -1)
                {
                    FillColor = COLOR[TheCurrentlySelectedArea];
                }
                if (TheCurrentlySelectedArea != -1)
                    canvas.Children.Remove(RegionPath[TheCurrentlySelectedArea]);
                canvas.Children.Remove(RealTimePath);
                // start2 and end2 are the other two corners, (9,7) and (12,10) in that example, so
                // the four IntersectsLine calls give the four sides.
                var start2 = new Point(start.X, end.Y);
                var end2 = new Point(end.X, start.Y);
                if (TheCurrentlySelectedArea != -1)
                {
                    var paths = new List<GraphicsAndOperations>
                    {
                        new GraphicsAndOperations(true, IntersectsLine(start, start2)),
                        new GraphicsAndOperations(true, IntersectsLine(start, end2)),
                        new GraphicsAndOperations(true, IntersectsLine(end, start2)),
                        new GraphicsAndOperations(true, IntersectsLine(end, end2))
                    };
                    Revocation.Add(new FigureAndColor((DrawRegion)TheCurrentlySelectedArea, paths));
                    DrawRevocation(Revocation);
                }
                ReverseRevocation.Clear();
            }
            else
            {
                if (TheCurrentlySelectedArea != -1)
                {
                    FillColor = COLOR[TheCurrentlySelectedArea];
                }
                canvas.Children.Remove(RealTimePath);
                RealTimePath = Draw_a_rectangle(start, end);
                canvas.Children.Add(RealTimePath);
            }
        }

        /// <summary>
        /// Handles a circle from the numeric plotting dialog, given as a polar center and a radius
        /// R, both scaled by 1/40. A confirmed circle goes into Revocation through IntersectsRound;
        /// otherwise DataDrawCircle draws the preview.
        /// </summary>
        private void DrawCircle(Object sender, DrawCricleEvent e)
        {
            e.CricleQ = 180.0 - e.CricleQ;
            if (e.CricleQ < 0)
                e.CricleQ += 360;
            Point circleCenter;
            circleCenter = Conversion.ConvertPolarToCartesian(e.CricleR / 40, e.CricleQ / 180.0 * Math.PI);
            // e.R is scaled in place, so it stays in canvas units for the rest of the method.
            e.R = e.R / 40;
            if (e.IsConfirmed)
            {
                if (TheCurrentlySelectedArea != -1)
                {
                    FillColor = COLOR[TheCurrentlySelectedArea];
                    var paths = new List<GraphicsAndOperations>
                    {
                        new GraphicsAndOperations(true, IntersectsRound(circleCenter, e.R))
                    };
                    Revocation.Add(new FigureAndColor((DrawRegion)TheCurrentlySelectedArea, paths));
                    DrawRevocation(Revocation);
                }
                // Removing the region path before adding it again avoids adding an element that
                // already has a parent, which WPF rejects. It also leaves the path last in
                // canvas.Children.
                if (TheCurrentlySelectedArea != -1)
                    canvas.Children.Remove(RegionPath[TheCurrentlySelectedArea]);
                canvas.Children.Remove(RealTimePath);
                if (TheCurrentlySelectedArea != -1)
                    canvas.Children.Add(RegionPath[TheCurrentlySelectedArea]);
                ReverseRevocation.Clear();
            }
            else
            {
                if (TheCurrentlySelectedArea != -1)
                {
                    FillColor = COLOR[TheCurrentlySelectedArea];
                }
                canvas.Children.Remove(RealTimePath);
                RealTimePath = DataDrawCircle(circleCenter, e.R);
                canvas.Children.Add(RealTimePath);
            }
        }

        /// <summary>
        /// Handles a polygon from the numeric plotting dialog, whose Corners hold DataPoint values
        /// with Q and R. Each corner is mirrored and scaled like the other shapes. A confirmed
        /// polygon becomes a PointCurve figure for the selected region; an unconfirmed one becomes
        /// a DrawCurve preview.
        /// </summary>
        private void DrawPolygon(Object sender, DrawPolygonEvent e)
        {
            List<Point> pointList = new List<Point>();
            for (int i = 0; i < e.Corners.Count; i++)
            {
                double angle = Convert.ToDouble((e.Corners[i] as DataPoint).Q);
                double radius = Convert.ToDouble((e.Corners[i] as DataPoint).R) / 40;
                angle = 180.0 - angle;
                if (angle < 0)
                    angle += 360;
                pointList.Add(Conversion.ConvertPolarToCartesian(radius, angle / 180.0 * Math.PI));
            }

            int currentRegion = TheCurrentlySelectedArea;
            if (e.IsConfirmed)
            {
                canvas.Children.Remove(RealTimePath);
                if (currentRegion != -1)
                {
                    FillColor = COLOR[currentRegion];
                    Revocation.Add(new FigureAndColor((DrawRegion)currentRegion, PointCurve(pointList, true)));
                    DrawRevocation(Revocation);
                }

                if (currentRegion != -1)
                {
                    canvas.Children.Remove(RegionPath[currentRegion]);
                    canvas.Children.Add(RegionPath[TheCurrentlySelectedArea]);
                }
                ReverseRevocation.Clear();
            }
            else
            {
                if (currentRegion != -1)
                {
                    FillColor = COLOR[currentRegion];
                }

                // The preview is replaced only when RealTimePath already has Data. With an empty
                // path, the method returns and nothing is drawn.
                if (RealTimePath.Data == null)
                    return;
                canvas.Children.Remove(RealTimePath);
                RealTimePath = DrawPath(DrawCurve(pointList));
                canvas.Children.Add(RealTimePath);
            }
        }
        /// <summary>
        /// Passed to the NumericalPlotting dialog as close; it removes the live preview.
        /// </summary>
        private void CloseNumericalPlotting()
        {
            canvas.Children.Remove(RealTimePath);
        }


        /// <summary>
        /// Opens the NumericalPlotting dialog modally, with this window's four shape handlers as
        /// its callbacks. Each shape the dialog reports comes back to DrawLine, DrawRectangle,
        /// DrawCircle or DrawPolygon. Nothing opens when WindowManager.CanOpen refuses.
        /// </summary>
        private void NumericalPlotting(object sender, RoutedEventArgs e)
        {
            NumericalPlotting n = new NumericalPlotting()
            {
                dataDrawLine = DrawLine,
                dataDrawRectangle = DrawRectangle,
                dataDrawCricle = DrawCircle,
                dataDrawPolygon = DrawPolygon,
                close = CloseNumericalPlotting,
            };
            if (WindowManager.CanOpen("NumericalPlotting"))
            {
                n.ShowDialog();
            }
        }

        /// <summary>
        /// Sets the range limit from the selected combo value and applies it. It rebuilds the
        /// shielding area, truncates all four region paths and caps the radii stored in Revocation.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both out-of-area paths are removed and replaced with empty ones before the null
            // check, so they are cleared even when nothing is selected.
            canvas.Children.Remove(OutOfAreaRegionPath[0]);
            canvas.Children.Remove(OutOfAreaRegionPath[1]);
            OutOfAreaRegionPath[1] = new Path();
            OutOfAreaRegionPath[0] = new Path();
            if (ComboBox.SelectedValue == null)
                return;
            AdjustableDistance = System.Convert.ToDouble(ComboBox.SelectedValue.ToString().Replace("System.Windows.Controls.ComboBoxItem:", ""));
            // The value is halved, divided by the tangent of 0.25 degrees and cut down to a
            // multiple of 100. For 10, 5 / 0.0043633 is about 1145.9, which gives 1100. That is
            // shown in Text, then divided by 40 to get 27.5 canvas units.
            AdjustableDistance = (int)(((AdjustableDistance / 2) / Math.Tan(Math.PI / 180 * 0.25)) / 100) * 100;
            Text.Text = AdjustableDistance.ToString();
            AdjustableDistance = AdjustableDistance / 40;
            canvas.Children.Remove(AreaDistancePath);
            ShieldingArea();
            // RegionPath and COLOR need at least four entries. FillColor is set to each region's
            // color before that region's Truncation call.
            for (int i = 0; i < 4; i++)
            {
                canvas.Children.Remove(RegionPath[i]);
                FillColor = COLOR[i];
                RegionPath[i] = Truncation(RegionPath[i]);
                canvas.Children.Add(RegionPath[i]);
            }

            // Every stored polar point whose R exceeds the new limit is given the limit as its R.
            // Figures and shapes with null lists are skipped.
            foreach (var item in Revocation)
            {
                var shapes = item.ArrayList;
                if (shapes == null)
                    continue;
                foreach (var shape in shapes)
                {
                    var polarCoordinates = shape.PolarCoordinatesList;
                    if (polarCoordinates == null)
                        continue;
                    for (int j = 0; j < polarCoordinates.Count; j++)
                    {
                        var point = polarCoordinates[j];
                        if (point.R > AdjustableDistance)
                            point.R = AdjustableDistance;
                    }
                }
            }
        }
        #endregion

        #region "扇形"

        /// <summary>
        /// Selects the sector tool with the same steps as the other tool buttons.
        /// </summary>
        private void AddSector_Click(object sender, RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            if (enter > up)
                up++;
            operation = Operation.Sector;
        }

        #endregion
        #endregion

        #region "数据处理"
        /// <summary>
        /// Reads the device type over HID for the given MCU id, using register 0x4509 as
        /// ReadLidarTypePort does over the serial port, with the same mapping from codes to
        /// ProductTypeEnum values. It returns false only when there is no reply; an unknown code
        /// returns true and leaves the type unchanged.
        /// </summary>
        private bool ReadLidarType(byte mcuid)
        {
            byte[] data = new byte[] { 0xF4, 0x01, mcuid, 4, 0x45, 0x09, 0x00, 0x01, 0x00, 0x00 };
            CRC.CRC16(ref data);
            byte[] result = HID.Instance.Send(data);
            if (result == null)
            {
                return false;
            }
            // Reply bytes 6 and 7 hold the value big-endian. + and | give the same result here,
            // because the shifted high byte and the low byte do not overlap.
            int deviceType = (result[6] << 8) + result[7];
            switch (deviceType)
            {
                case 0:
                    if (Lidar.LidarType == ProductTypeEnum.AGV)
                        Application.Current?.Dispatcher.Invoke(new Action(() =>
                        {
                            IXRALIN.资源.MessageBox.Show(FindResource("TheSelectedVersion").ToString());
                        }));
                    Lidar.LidarType = ProductTypeEnum.Basics;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
                case 1:
                    if (Lidar.LidarType == ProductTypeEnum.Basics)
                    {
                        IXRALIN.资源.MessageBox.Show((FindResource("TheSelectedVersion").ToString()));
                    }
                    Lidar.LidarType = ProductTypeEnum.BasicsMIMO;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
                case 2:
                    if (Lidar.LidarType == ProductTypeEnum.AGV)
                    {
                        IXRALIN.资源.MessageBox.Show((FindResource("TheSelectedVersion").ToString()));
                    }
                    Lidar.LidarType = ProductTypeEnum.FunctionalSafety;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
                case 0x11:
                    if (Lidar.LidarType == ProductTypeEnum.Basics)
                    {
                        IXRALIN.资源.MessageBox.Show((FindResource("TheSelectedVersion").ToString()));
                    }
                    Lidar.LidarType = ProductTypeEnum.AGV;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
                case 0x0102:
                    Lidar.LidarType = ProductTypeEnum.LS01_SF_V2;
                    MainVM.LidarType = Lidar.LidarType;
                    break;
            }
            // As in ReadLidarTypePort, ToggleLidarType receives the high nibble of the low type
            // byte, here reply byte 7.
            ToggleLidarType(result[7] >> 4);
            return true;
        }

        /// <summary>
        /// 解析设备的固件版本
        /// </summary>
        private void ParseVersion(ushort version)
        {
            // The 16 bits split into 5 bits of major, 5 bits of minor and 6 bits of patch. For
            // example, 0x1A00 gives 3, 8 and 0, which is 3.8.0, and 0x3101 gives 6.4.1.
            int major = version >> 11;
            int minor = (version >> 6) & 0b11111;
            int patch = (version) & 0b111111;
            // The parsed version and both thresholds below have three parts, so CompareTo compares
            // major, minor and patch in that order.
            SoftwareVersion = new Version($"{major}.{minor}.{patch}");
            MainVM.SoftwareVersion = SoftwareVersion;
            switch (Lidar.LidarType)
            {
                case ProductTypeEnum.Basics:
                    // From 3.8.0 on, Basics devices get the layout with Output2 labelled OSSD1 and
                    // Output3 labelled OSSD2. The change runs through Application.Current's
                    // dispatcher and is skipped when Application.Current is null.
                    if (SoftwareVersion.CompareTo(new Version("3.8.0")) >= 0)
                    {
                        Application.Current?.Dispatcher.Invoke(new Action(() =>
                        {
                            Grid.SetColumn(Output1, 0);
                            Grid.SetColumnSpan(Output1, 1);
                            Grid.SetColumn(Output2, 1);
                            Grid.SetColumnSpan(Output2, 2);
                            Grid.SetColumn(Output3, 3);
                            Grid.SetColumnSpan(Output3, 1);
                            Output2Text.Text = "OSSD1";
                            Output3Text.Text = "OSSD2";
                            Output3.Visibility = Visibility.Visible;
                            MainVM.OSSD2Visibility = Visibility.Visible;
                        }));
                    }
                    break;
                case ProductTypeEnum.FunctionalSafety:
                    // FunctionalSafety devices from 6.4.1 on show the bank button; other types
                    // only get the version stored.
                    if (SoftwareVersion.CompareTo(new Version("6.4.1")) >= 0)
                        MainVM.BankButtonVisibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 读取雷达软件版本
        /// </summary>
        private void ReadSoftwareVersion()
        {
            // Reads the firmware version over HID from register 0x4409, or from 0x440D when
            // CommunicationMCUID is 2. These are the same two registers that
            // PortReadSoftwareVersion picks by device type on the serial link. No reply leaves the
            // version unchanged.
            byte[] data = new byte[]
                { 0xF4, 0x01, CommunicationMCUID, 4, 0x44, 0x09, 0x00, 0x01, 0x00, 0x00 };

            if (CommunicationMCUID == 2)
                data[5] = 0x0D;
            CRC.CRC16(ref data);
            byte[] result = HID.Instance.Send(data);
            if (result == null)
                return;
            ParseVersion((ushort)((result[6] << 8) | result[7]));
        }
        #endregion
    }
}

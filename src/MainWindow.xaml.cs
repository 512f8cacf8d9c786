/*
 * This window's code-behind binds the main view model, its own event handlers and the result grids
 * together, and tracks a USB device through plug and unplug callbacks. Work that touches controls
 * is marshalled through the application dispatcher, so those callbacks can arrive from another
 * thread. The configured lidar type, held in the static Model.Lidar.LidarType and mirrored in the
 * view model, decides which outputs, region panels and diagnostics are shown. Geometry helpers
 * convert between screen coordinates and a frame whose origin is the center point, with Y pointing
 * up.
 */
namespace IXRALIN
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Shapes;
    using System.Timers;
    using System.Data.SQLite;

    using IXRALIN.ViewModel;
    using IXRALIN.ViewModel.Common;
    using IXRALIN.Model;
    using IXRALIN.Tool;


    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 成员

        /// <summary>
        /// Read only by UpdateRangingSelfDiagnosisVisibility, so the diagnosis panel reflects this
        /// flag as of that method's last call.
        /// </summary>
        bool IsAdmin;
        int Bank = 1;
        int RadarMode;
        int lastM1FaultWord;
        /// <summary>
        /// The constructor fills the four slots in the order red, yellow, cyan, purple.
        /// </summary>
        private readonly System.Windows.Media.SolidColorBrush[] COLOR = new System.Windows.Media.SolidColorBrush[4];
        Version SoftwareVersion = new Version("0.0.0.0");
        readonly List<double[]> scans = new List<double[]>();
        byte CommunicationMCUID = 0X01;
        byte RangingMCUID = 0X02;
        ICommunication ICommunication;
        public bool IsMonitoringRead = false;
        readonly List<Point> sectorArrayList = new List<Point>();
        double AdjustableDistance = 900;
        readonly List<Point> curveArrayList = new List<Point>();
        readonly List<Point> arrayList = new List<Point>();
        Point oldPt;
        Operation operation;
        bool isDownLoad = false;
        readonly System.Timers.Timer logoutTimer = new System.Timers.Timer(1000);
        readonly MainViewModel MainVM = new MainViewModel();
        int enter = 0;
        int up = 0;
        int theCurrentlySelectedArea = 0;
        /// <summary>
        /// Each of the three tables holds 16 addresses, with consecutive entries 1620 apart.
        /// Region2 starts 540 above Region1 and Region3 starts 1080 above Region1 at the same
        /// index.
        /// </summary>
        readonly int[] Region1RegisterAddress = { 30000, 31620, 33240, 34860, 36480, 38100, 39720, 41340, 42960, 44580, 46200, 47820, 49440, 51060, 52680, 54300 };
        readonly int[] Region2RegisterAddress = { 30540, 32160, 33780, 35400, 37020, 38640, 40260, 41880, 43500, 45120, 46740, 48360, 49980, 51600, 53220, 54840 };
        readonly int[] Region3RegisterAddress = { 31080, 32700, 34320, 35940, 37560, 39180, 40800, 42420, 44040, 45660, 47280, 48900, 50520, 52140, 53760, 55380 };
        readonly System.Windows.Media.SolidColorBrush BorderColor = System.Windows.Media.Brushes.Black;
        System.Windows.Media.SolidColorBrush FillColor = System.Windows.Media.Brushes.Yellow;
        readonly double Transparency = 0.5;
        double _BorderThickness = 0.1;
        long? _oncetime = null;
        readonly int R = 900;
        Point k;
        /// <summary>
        /// Origin of the custom coordinate frame used by CustomToScreen and ScreenToCustom; both of
        /// its coordinates equal R.
        /// </summary>
        Point center = new Point(900, 900);
        Point lastpoint;
        double LeftAngle = -45; double RightAngle = 224.5;
        double[] region1Boundary;
        double[] region2Boundary;
        System.Windows.Shapes.Path AnomalyPath = new Path();
        System.Windows.Shapes.Path RealTimeRegionPath = new Path();
        System.Windows.Shapes.Path RealTimePath = new Path();
        /// <summary>
        /// Array creation leaves all four elements null, so the constructor fills them with new
        /// Path objects before any use.
        /// </summary>
        System.Windows.Shapes.Path[] RegionPath = new Path[4];
        System.Windows.Shapes.Path RulerPath = new Path();
        System.Windows.Shapes.Path AreaDistancePath = new Path();
        System.Windows.Shapes.Path[] OutOfAreaRegionPath = new Path[4];
        List<FigureAndColor>[] ReverseRevocationarrayLists = new List<FigureAndColor>[17];
        List<FigureAndColor>[] RevocationarrayLists = new List<FigureAndColor>[17];
        List<FigureAndColor> ReverseRevocation = new List<FigureAndColor>();
        List<FigureAndColor> Revocation = new List<FigureAndColor>();
        int Output1flag, Output2flag, Output3flag, Output4flag;
        ObservableCollection<ObjectInformation> DangerDataList = new ObservableCollection<ObjectInformation>();
        ObservableCollection<ObjectInformation> WarningDataList1 = new ObservableCollection<ObjectInformation>();
        ObservableCollection<ObjectInformation> WarningDataList2 = new ObservableCollection<ObjectInformation>();
        readonly List<TextBlock> textBlocks1 = new List<TextBlock>();
        readonly List<TextBlock> textBlocks2 = new List<TextBlock>();
        readonly List<TextBlock> textBlocks3 = new List<TextBlock>();
        readonly List<TextBlock> textBlocks4 = new List<TextBlock>();
        readonly List<TextBlock> textBlocks5 = new List<TextBlock>();
        int lastM2FaultWord, lastM3FaultWord;
        private bool AutoStopOrCancel = true;
        double[] nearestDistances;
        int clicks;
        System.DateTime lastRightClick;
        #endregion
        #region 实时界面
        #endregion

        #region 控件初始化
        /// <summary>
        /// InitializeComponent runs first because the named controls used below do not exist before
        /// it. The rest of the setup sits in one try block, so any exception is written to the
        /// debug log and swallowed. The window is still constructed, but the steps after the
        /// failing one are skipped.
        /// </summary>
        public MainWindow(ProductTypeEnum productType)
        {
            InitializeComponent();

            try
            {
                for (int i = 0; i < RegionPath.Length; i++)
                {
                    RegionPath[i] = new Path();
                }
                for (int i = 0; i < OutOfAreaRegionPath.Length; i++)
                {
                    OutOfAreaRegionPath[i] = new Path();
                }

                // Binding the ObservableCollection instances directly means later adds and removes
                // show up in the grids without resetting ItemsSource.
                DangerousData.ItemsSource = DangerDataList;
                WarningData1.ItemsSource = WarningDataList1;
                WarningData2.ItemsSource = WarningDataList2;

                // Lets the XAML bindings resolve against MainVM.
                DataContext = MainVM;

                // Each window type is registered under a string key, so other code can open it by
                // that name.
                WindowManager.Register<Login>("Login");
                WindowManager.Register<ChangePassword>("ChangePassword");
                WindowManager.Register<NumericalPlotting>("NumericalPlotting");
                WindowManager.Register<AddEvaluationPoint>("AddEvaluationPoint");
                WindowManager.Register<Query>("Query");

                // Lets the view model scroll the result statistics box by calling RollAction,
                // without holding a reference to the control.
                MainVM.RollAction = new Action(RollToTheBottom);

                // USBMove and USBInserted both do their control work through the dispatcher, so
                // they can be raised from a thread other than the UI thread.
                Tool.USBPlugAndUnplugDetection.USBMoveAction += USBMove;
                Tool.USBPlugAndUnplugDetection.USBInsertedAction += USBInserted;
                Tool.USBPlugAndUnplugDetection.USBRegistration();

                // Model.Lidar.LidarType must be set before ToggleLidarType, because that method
                // reads it to choose the layout.
                Model.Lidar.LidarType = productType;
                MainVM.LidarType = productType;

                MainVM.DownLoadAction = Down;
                MainVM.SwitchAreaAction = SwitchArea;
                MainVM.ReadMonitoringToPolarCoordinatesFunc = ReadMonitoringToPolarCoordinates;
                // Layout 1 gives the full four-output arrangement for AGV and BasicsMIMO types.
                // Other values collapse the bank button and disable outputs 1 and 2.
                ToggleLidarType(1);
                MainVM.GetMotorAnalysisResultsAction += GetMotorAnalysisResults;

                MainVM.GetCommunicationTypeFunc += GetCommunicationType;

                MainVM.CheckBox1 = true;
                MainVM.CheckBox2 = true;
                MainVM.CheckBox3 = true;
                MainVM.CheckBox4 = true;

                // Brushes come from the shared 资源.LS01Color palette rather than being created
                // here.
                COLOR[0] = 资源.LS01Color.RED;
                COLOR[1] = 资源.LS01Color.YELLOW;
                COLOR[2] = 资源.LS01Color.CYAN;
                COLOR[3] = 资源.LS01Color.PURPLE;

                string root = @"C:\Users\operator\Desktop";
                string ext = "LS";
                foreach (string file in FileList.GetFileWithExtension(root, ext, System.IO.SearchOption.TopDirectoryOnly))
                { }

                // A return of 0 from OpenDevice is treated as a successful open. Any other value
                // closes the device again and shows the unconnected text.
                if (HID.Instance.OpenDevice() == 0)
                {
                    // SetResourceReference keeps the text tied to the resource key, so it updates
                    // whenever that resource is replaced at run time.
                    connectionstate.SetResourceReference(TextBlock.TextProperty, "Connected");
                }
                else
                {
                    HID.Instance.CloseDevice();
                    connectionstate.SetResourceReference(TextBlock.TextProperty, "Unconnected");
                }
            }
            catch (Exception e)
            {
                ReadAndWritetxt.Instance.Debug(e.ToString());
            }
        }
        /// <summary>
        /// Handles device removal. The UI reset runs synchronously through Invoke, so the controls
        /// are updated before the HID device is closed. Any exception, from either step, is
        /// swallowed.
        /// </summary>
        void USBMove()
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MainVM.Button4IsEnable = true;
                    Animation.Visibility = Visibility.Collapsed;
                    connectionstate.SetResourceReference(TextBlock.TextProperty, "Unconnected");
                    // Refreshes the port list, so ports that are now gone drop out of the
                    // selector.
                    PortNumber.ItemsSource = System.IO.Ports.SerialPort.GetPortNames();
                    USB.SetResourceReference(ContentProperty, "Open");
                    // While isDownLoad is set, the controls stay enabled and the user stays logged
                    // in, so unplugging during a download does not also log the user out.
                    if (!isDownLoad)
                    {
                        IsEnabledFalse();
                        ExitLogin();
                    }
                }));
                HID.Instance.CloseDevice();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Handles device insertion. If at least one serial port exists, it selects the first port
        /// and the first baud rate. Otherwise only the status text changes.
        /// </summary>
        void USBInserted()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                connectionstate.SetResourceReference(TextBlock.TextProperty, "Connected");
                var ports = System.IO.Ports.SerialPort.GetPortNames();
                if (ports != null && ports.Length > 0)
                {
                    PortNumber.Text = ports[0];
                    PortNumber.ItemsSource = ports;
                    BaudRate.SelectedIndex = 0;
                }
            }));
        }

        /// <summary>
        /// BeginInvoke queues the scroll without blocking the caller. The scroll runs after work
        /// already queued on the dispatcher, such as pending text updates.
        /// </summary>
        void RollToTheBottom()
        {
            //滚动到最底部
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ResultStatisticText.ScrollToEnd();
            }));
        }
        #endregion

        #region 框架事件
        /// <summary>
        /// The getter ignores the stored value and recomputes it on every read. With no radio
        /// button checked it returns -1. Because the checks run in order, the last checked button
        /// wins: if buttons 1 and 3 were both true, the result is 2. A value written through the
        /// setter is overwritten by the next get.
        /// </summary>
        public int TheCurrentlySelectedArea
        {
            get
            {
                theCurrentlySelectedArea = -1;
                if (MainVM.RadioButton1IsChecked) theCurrentlySelectedArea = 0;
                if (MainVM.RadioButton2IsChecked) theCurrentlySelectedArea = 1;
                if (MainVM.RadioButton3IsChecked) theCurrentlySelectedArea = 2;
                if (MainVM.RadioButton4IsChecked) theCurrentlySelectedArea = 3;
                return theCurrentlySelectedArea;
            }
            set
            {
                theCurrentlySelectedArea = value;
            }
        }
        /// <summary>
        /// 切换雷达型号
        /// </summary>
        /// <param name="layout">控制切换雷达型号时的输出资源，以免下载参数的时候导致呈现的资源出现问题</param>
        private void ToggleLidarType(int layout)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (Model.Lidar.LidarType == ProductTypeEnum.AGV || Model.Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
                    {
                        ObjectsIntheAreaZone2.SetResourceReference(TextBlock.TextProperty, "Zone2");
                        ObjectsIntheArea3.Visibility = Visibility.Visible;
                        CascadeInput.Visibility = Visibility.Collapsed;
                        ProductPN.IsEnabled = false;
                        AppType.IsEnabled = false;
                        ApplicationAlgorithmType.IsEnabled = false;
                        MainVM.AGVVisibility = Visibility.Visible;
                        MainVM.BasicVisibility = Visibility.Collapsed;
                        MainVM.BankButtonVisibility = Visibility.Visible;
                        MainVM.Output1Visibility = Visibility.Visible;
                        MainVM.Output2Visibility = Visibility.Visible;
                        MainVM.Output3Visibility = Visibility.Visible;
                        MainVM.Output4Visibility = Visibility.Visible;
                        MainVM.AUX1Visibility = Visibility.Collapsed;
                        MainVM.OSSDVisibility = Visibility.Collapsed;
                        MainVM.ReadAndWriteAGVRegion = Visibility.Visible;
                        MainVM.ReadAndWriteBasicRegion = Visibility.Collapsed;
                        MainVM.Output3ratioVisibility = Visibility.Visible;
                        MainVM.Output3SettingVisibility = Visibility.Visible;
                        MainVM.OutputAGVvisibility = Visibility.Visible;
                        MainVM.OutputBasicvisibility = Visibility.Collapsed;
                        // Layout 1 restores the Output1 and Output2 labels and puts each output in
                        // its own column. The else path leaves the column placement as it was and
                        // only hides the bank button and disables those two outputs.
                        if (layout == 1)
                        {
                            Output1Text.SetResourceReference(TextBlock.TextProperty, "Output1");
                            Output2Text.SetResourceReference(TextBlock.TextProperty, "Output2");
                            Grid.SetColumn(Output1, 0);
                            Grid.SetColumnSpan(Output1, 1);
                            Grid.SetColumn(Output2, 1);
                            Grid.SetColumnSpan(Output2, 1);
                            MainVM.OutPut1IsEnaled = true;
                            MainVM.OutPut2IsEnaled = true;
                            Output3.Visibility = Visibility.Visible;
                            Output4.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            MainVM.BankButtonVisibility = Visibility.Collapsed;
                            ButtonBank.Visibility = Visibility.Collapsed;
                            MainVM.OutPut1IsEnaled = false;
                            MainVM.OutPut2IsEnaled = false;
                        }
                    }
                    else
                    {
                        ProductPN.IsEnabled = false;
                        AppType.IsEnabled = false;
                        ApplicationAlgorithmType.IsEnabled = true;
                        ObjectsIntheArea3.Visibility = Visibility.Collapsed;
                        ObjectsIntheAreaZone2.SetResourceReference(TextBlock.TextProperty, "ProtectedArea");
                        CascadeInput.Visibility = Visibility.Visible;
                        MainVM.BasicVisibility = Visibility.Visible;
                        MainVM.AGVVisibility = Visibility.Collapsed;
                        // In this branch only LS01_SF_V2 shows the bank button, and it also forces
                        // the input function configuration to 1.
                        if (Model.Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
                        {
                            MainVM.BankButtonVisibility = Visibility.Visible;
                            MainVM.InputFunctionConfiguration = 1;
                        }
                        else
                        {
                            MainVM.BankButtonVisibility = Visibility.Collapsed;
                        }
                        MainVM.Output1Visibility = Visibility.Collapsed;
                        MainVM.Output2Visibility = Visibility.Collapsed;
                        MainVM.Output3Visibility = Visibility.Collapsed;
                        MainVM.Output4Visibility = Visibility.Collapsed;
                        MainVM.AUX1Visibility = Visibility.Visible;
                        MainVM.OSSDVisibility = Visibility.Visible;
                        MainVM.ReadAndWriteAGVRegion = Visibility.Collapsed;
                        MainVM.ReadAndWriteBasicRegion = Visibility.Visible;
                        MainVM.Output3ratioVisibility = Visibility.Collapsed;
                        MainVM.Output3SettingVisibility = Visibility.Collapsed;
                        MainVM.OutputAGVvisibility = Visibility.Collapsed;
                        MainVM.OutputBasicvisibility = Visibility.Visible;
                        Output1Text.Text = "AUX1";
                        Output2Text.Text = "OSSD";
                        Output1Check.Content = "AUX1";
                        Output2Check.Content = "OSSD";
                        Output3Check.Visibility = Visibility.Collapsed;
                        Output4Check.Visibility = Visibility.Collapsed;
                        // Output1 and Output2 each span two columns, starting at 0 and 2, while
                        // Output3 and Output4 are collapsed.
                        Grid.SetColumn(Output1, 0);
                        Grid.SetColumnSpan(Output1, 2);
                        Grid.SetColumn(Output2, 2);
                        Grid.SetColumnSpan(Output2, 2);
                        Output3.Visibility = Visibility.Collapsed;
                        Output4.Visibility = Visibility.Collapsed;
                    }
                    // Both helpers depend on LidarType, so they run after either branch, inside
                    // the same dispatcher call.
                    UpdateRangingSelfDiagnosisVisibility();
                    UpdateMonitoringAreaErrorStatusVisibility();
                }));
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Visible only when IsAdmin is set and the type is not LS01_SF_V2. Any change to IsAdmin
        /// needs another call to take effect.
        /// </summary>
        void UpdateRangingSelfDiagnosisVisibility()
        {
            RangingSelfDiagnosis.Visibility = IsAdmin && Model.Lidar.LidarType != ProductTypeEnum.LS01_SF_V2 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The panel is shown only for LS01_SF_V2. Each call also resets the status color to light
        /// gray, whatever state it showed before.
        /// </summary>
        void UpdateMonitoringAreaErrorStatusVisibility()
        {
            MonitoringAreaErrorStatusPanel.Visibility = Model.Lidar.LidarType == ProductTypeEnum.LS01_SF_V2 ? Visibility.Visible : Visibility.Collapsed;
            MainVM.MonitoringAreaErrorStatus = 资源.LS01Color.LightGray;
        }
        #endregion

        #region 屏幕转换
        /// <summary>
        /// 自定义转换为屏幕
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private Point CustomToScreen(Point point)
        {
            Point p = new Point
            {
                X = point.X + center.X,
                Y = center.Y - point.Y
            };
            return p;
        }
        /// <summary>
        /// 计算矢量叉乘
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p0"></param>
        /// <returns></returns>
        public double CrossProduct(Point p1, Point p2, Point p0)
        {
            double crossProduct;
            double p1x = p1.X - p0.X;
            double p1y = p1.Y - p0.Y;
            double p2x = p2.X - p0.X;
            double p2y = p2.Y - p0.Y;
            crossProduct = (p1x * p2y) - (p2x * p1y);
            return crossProduct;
        }
        /// <summary>
        /// 屏幕转换成自定义坐标
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private Point ScreenToCustom(Point point)
        {
            Point p = new Point
            {
                X = point.X - center.X,
                Y = center.Y - point.Y
            };
            return p;
        }
        #endregion
    }
}

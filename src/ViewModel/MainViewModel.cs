/*
 * Holds the bindable state of the main window's view model. Most public properties store a backing
 * field and then call RaisePropertyChanged with their own name, so bound controls refresh on every
 * assignment, even when the value is unchanged. The constructor fills the adapter list from the
 * active network interfaces, selects the first entry, and seeds the M1 and M3 finished-product
 * test tables with the same twelve angle and range rows. Two setters do more than store a value:
 * RadarModeSelectdeIndex switches StandardModeVisibility, and TheCurrentlyActiveAreaGroup invokes
 * SwitchAreaAction, so that delegate must be assigned before the property is set.
 */
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Media;

namespace IXRALIN.ViewModel
{
    partial class MainViewModel : NotificationObject
    {
        /// <summary>
        /// Backing field for LidarType; it holds the enum's default value until something assigns
        /// it.
        /// </summary>
        private ProductTypeEnum lidarType;
        public ProductTypeEnum LidarType
        {
            get { return lidarType; }
            set { lidarType = value; RaisePropertyChanged("LidarType"); }
        }
        /// <summary>
        /// Public delegate field that takes a flag and returns an array of doubles; it stays null
        /// until assigned, so callers must check it or assign it before invoking it.
        /// </summary>
        public Func<bool, double[]> ReadMonitoringToPolarCoordinatesFunc;
        /// <summary>
        /// The backing field starts as a parameterless System.Version, which is 0.0, so bindings
        /// show that value until a real version is assigned.
        /// </summary>
        public System.Version SoftwareVersion { get => softwareVersion; set { softwareVersion = value; RaisePropertyChanged("SoftwareVersion"); } }
        /// <summary>
        /// Field initializers such as the test-model collections and the adapter-name list run
        /// before this body, so they already exist when the loops below add to them.
        /// </summary>
        public MainViewModel()
        {

            // The screening view model is created first so that bindings to it find an instance as
            // soon as the view model exists.
            DataScreeningViewmodel = new DataScreeningViewmodel();
            // NetworkInterfaces is readonly, so it can only be filled here; the adapter list shown
            // to the user is therefore fixed for the life of this instance.
            NetworkInterfaces = GetActiveNetworkInterfaces();
            foreach (var item in NetworkInterfaces)
            {
                // Descriptions are added in the same order as NetworkInterfaces, so an index
                // chosen in the displayed list refers to the same adapter in both lists.
                NetworkCards.Add(item.Description);
            }
            // Selects the first adapter by index. This assignment runs even when no active
            // interface was found and both lists are empty.
            NetworkSelectedIndex = 0;

            // Paired with distances by position: each angle takes the distance at the same index.
            // The angles run from -15 to 195.
            int[] angles = { -15, 30, 57, 69, 78, 87, 93, 101, 112, 126, 153, 195 };

            // Distances rise from 500 to 5000 and fall back symmetrically. For example, index 0
            // pairs -15 with 500, index 5 pairs 87 with 5000, and index 11 pairs 195 with 500.
            int[] distances = { 500, 1000, 2000, 3000, 4000, 5000, 5000, 4000, 3000, 2000, 1000, 500 };



            // The loop bound comes from angles alone, so distances must keep at least as many
            // entries or distances[i] throws IndexOutOfRangeException.
            for (int i = 0; i < angles.Length; i++)
            {
                // A separate row is built for each table so that edits to an M1 row never show up
                // in the matching M3 row.
                var m1Row = new FinishedProductTestModel
                {
                    Angle = angles[i],
                    Actualrange = distances[i]
                };
                var m3Row = new FinishedProductTestModel
                {
                    Angle = angles[i],
                    Actualrange = distances[i]
                };
                // Both tables receive twelve rows in the same order, so row i in M1 and row i in
                // M3 start with identical angle and range values.
                M1FinishedProductTestModels.Add(m1Row);
                M3FinishedProductTestModels.Add(m3Row);
            }


        }
        /// <summary>
        /// Auto-property without change notification: replacing the instance after the view has
        /// bound to it does not update the view.
        /// </summary>
        public DataScreeningViewmodel DataScreeningViewmodel { get; set; }
        /// <summary>
        /// Item raises a notification when set. Angle and Actual below do not, so a value assigned
        /// to them in code is not shown by a bound control until something else refreshes it.
        /// </summary>
        public int Item
        {
            get { return item; }
            set { item = value; RaisePropertyChanged("Item"); }
        }

        /// <summary>
        /// Replacing the whole collection raises a notification. Adding or removing points is
        /// reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<EvaluationPoint> EvaluationPoint
        {
            get { return evaluationPoint; }
            set { evaluationPoint = value; RaisePropertyChanged("EvaluationPoint"); }
        }
        public double Angle
        {
            get { return angle; }
            set { angle = value; }
        }
        public double Actual
        {
            get { return actual; }
            set { actual = value; }
        }
        public bool IsRealTimeModel
        {
            get { return isRealTimeModel; }
            set { isRealTimeModel = value; RaisePropertyChanged("IsRealTimeModel"); }
        }
        public bool ButtonIsEnabled
        {
            get { return buttonIsEnabled; }
            set { buttonIsEnabled = value; RaisePropertyChanged("ButtonIsEnabled"); }
        }
        /// <summary>
        /// These no-echo results are stored as strings, so bound text shows exactly what was
        /// assigned, with no numeric formatting.
        /// </summary>
        public string NoEchoTotalRatio
        {
            get { return noEchoTotalRatio; }
            set { noEchoTotalRatio = value; RaisePropertyChanged("NoEchoTotalRatio"); }
        }
        public string MultiRegionContinuousNoEchopoints
        {
            get { return multiRegionContinuousNoEchopoints; }
            set { multiRegionContinuousNoEchopoints = value; RaisePropertyChanged("MultiRegionContinuousNoEchopoints"); }
        }
        public string LeftRightEdgeContinuousNoEchoPoints
        {
            get { return leftRightEdgeContinuousNoEchoPoints; }
            set { leftRightEdgeContinuousNoEchoPoints = value; RaisePropertyChanged("LeftRightEdgeContinuousNoEchoPoints"); }
        }
        public string ContinuousNochoPoints
        {
            get { return continuousNochoPoints; }
            set { continuousNochoPoints = value; RaisePropertyChanged("ContinuousNochoPoints"); }
        }
        /// <summary>
        /// Stored as an int rather than a bool, so any integer the caller assigns is kept as is.
        /// </summary>
        public int BlindZoneAssistedDetectionEnabled
        {
            get { return blindZoneAssistedDetectionEnabled; }
            set { blindZoneAssistedDetectionEnabled = value; RaisePropertyChanged("BlindZoneAssistedDetectionEnabled"); }
        }
        public int ScanPatterns
        {
            get { return scanPatterns; }
            set { scanPatterns = value; RaisePropertyChanged("ScanPatterns"); }
        }
        /// <summary>
        /// The notification name matches the property's own spelling, which the binding path must
        /// use. The backing field starts Collapsed, so the menu bar is hidden until this is set.
        /// </summary>
        public Visibility MenuBarVisibiity
        {
            get { return menuBarVisibility; }
            set { menuBarVisibility = value; RaisePropertyChanged("MenuBarVisibiity"); }
        }
        /// <summary>
        /// 保留几位小数
        /// </summary>
        /// <param name="value"></param>
        /// <param name="digit"></param>
        /// <returns></returns>
        public double Round(double value, int digit)
        {
            // Zero returns directly. The formula below would also give 0 for it.
            if (value == 0)
            {
                return 0;
            }

            // Scale factor for the requested number of decimal places; for example, digit 2 gives
            // 100.
            double factor = Math.Pow(10, digit);
            // Rounds half up toward positive infinity. For example, Round(2.345, 2) computes
            // floor(234.5 + 0.5) / 100 = 2.35, while Round(-2.5, 0) gives floor(-2.0) = -2, so
            // negative halves move toward zero rather than away from it.
            return Math.Floor(value * factor + 0.5) / factor;
        }
        /// <summary>
        /// Public delegate fields that the view model invokes without owning their targets. Each
        /// one is null until assigned, and invoking it while null throws NullReferenceException.
        /// </summary>
        public System.Action RollAction;
        public System.Action<int> SwitchAreaAction;
        public System.Action GetMotorAnalysisResultsAction;
        /// <summary>
        /// Takes an Action argument, so the caller passes in a second action that the assigned
        /// handler receives.
        /// </summary>
        public Action<Action> DownLoadAction;
        public int ProductType
        {
            get { return productType; }
            set { productType = value; RaisePropertyChanged("ProductType"); }
        }

        /// <summary>
        /// Self-diagnosis mode, output bindings and timings are plain ints; the setters store any
        /// value without range checks.
        /// </summary>
        public int OutputSelfDiagnosisMode
        {
            get { return outputSelfDiagnosisMode; }
            set { outputSelfDiagnosisMode = value; RaisePropertyChanged("OutputSelfDiagnosisMode"); }
        }


        public int Output1Binding
        {
            get { return output1Binding; }
            set { output1Binding = value; RaisePropertyChanged("Output1Binding"); }
        }
        public int Output2Binding
        {
            get { return output2Binding; }
            set { output2Binding = value; RaisePropertyChanged("Output2Binding"); }
        }

        public int Output3Binding
        {
            get { return output3Binding; }
            set { output3Binding = value; RaisePropertyChanged("Output3Binding"); }
        }

        public int Output4Binding
        {
            get { return output4Binding; }
            set { output4Binding = value; RaisePropertyChanged("Output4Binding"); }
        }

        public int ResponseTime
        {
            get { return responseTime; }
            set { responseTime = value; RaisePropertyChanged("ResponseTime"); }
        }

        public int RecoveryTime
        {
            get { return recoveryTime; }
            set { recoveryTime = value; RaisePropertyChanged("RecoveryTime"); }
        }

        public int OSSD1
        {
            get { return oSSD1; }
            set { oSSD1 = value; RaisePropertyChanged("OSSD1"); }
        }
        /// <summary>
        /// Delegate that returns an int; like the action fields, it is null until assigned.
        /// </summary>
        public Func<int> GetCommunicationTypeFunc;
        /// <summary>
        /// Besides storing the index, the setter switches StandardModeVisibility, so the
        /// standard-mode controls follow the selected mode.
        /// </summary>
        public int RadarModeSelectdeIndex
        {
            get { return radarModeSelectdeIndex; }
            set
            {
                radarModeSelectdeIndex = value;
                // Index 1 hides the standard-mode controls and any other index, including 0 and
                // negatives, shows them. StandardModeVisibility changes before the index
                // notification is raised.
                if (value == 1)
                {
                    StandardModeVisibility = Visibility.Collapsed;
                }
                else
                {
                    StandardModeVisibility = Visibility.Visible;
                }
                RaisePropertyChanged("RadarModeSelectdeIndex");
            }
        }



        public int OSSD2
        {
            get { return oSSD2; }
            set { oSSD2 = value; RaisePropertyChanged("OSSD2"); }
        }
        /// <summary>
        /// The offsets and length are kept as strings, so whatever text is assigned is what
        /// bindings display.
        /// </summary>
        public string DeltaX
        {
            get { return deltaX; }
            set { deltaX = value; RaisePropertyChanged("DeltaX"); }
        }

        public string DeltaY
        {
            get { return deltaY; }
            set { deltaY = value; RaisePropertyChanged("DeltaY"); }
        }

        public string Deltalength
        {
            get { return deltalength; }
            set { deltalength = value; RaisePropertyChanged("Deltalength"); }
        }

        /// <summary>
        /// Visibility properties for panels and outputs. Fields without an initializer start as
        /// Visibility.Visible, which is the enum's zero value, so only fields given Collapsed begin
        /// hidden.
        /// </summary>
        public Visibility BasicVisibility
        {
            get { return basicVisibility; }
            set { basicVisibility = value; RaisePropertyChanged("BasicVisibility"); }
        }
        public Visibility BackgroundVisibility
        {
            get { return backgroundVisibility; }
            set { backgroundVisibility = value; RaisePropertyChanged("BackgroundVisibility"); }
        }
        public Visibility AGVVisibility
        {
            get { return aGVVisibility; }
            set { aGVVisibility = value; RaisePropertyChanged("AGVVisibility"); }
        }
        public Visibility BankButtonVisibility
        {
            get { return bankButtonVisibility; }
            set { bankButtonVisibility = value; RaisePropertyChanged("BankButtonVisibility"); }
        }
        public Visibility Output1Visibility
        {
            get { return output1Visibility; }
            set { output1Visibility = value; RaisePropertyChanged("Output1Visibility"); }
        }
        public Visibility Output2Visibility
        {
            get { return output2Visibility; }
            set { output2Visibility = value; RaisePropertyChanged("Output2Visibility"); }
        }
        public Visibility Output3Visibility
        {
            get { return output3Visibility; }
            set { output3Visibility = value; RaisePropertyChanged("Output3Visibility"); }
        }
        public Visibility Output4Visibility
        {
            get { return output4Visibility; }
            set { output4Visibility = value; RaisePropertyChanged("Output4Visibility"); }
        }

        /// <summary>
        /// The two output enable flags start false, so the bound controls begin disabled until they
        /// are set.
        /// </summary>
        public bool OutPut1IsEnaled
        {
            get { return outPut1IsEnaled; }
            set { outPut1IsEnaled = value; RaisePropertyChanged("OutPut1IsEnaled"); }
        }

        public bool OutPut2IsEnaled
        {
            get { return outPut2IsEnaled; }
            set { outPut2IsEnaled = value; RaisePropertyChanged("OutPut2IsEnaled"); }
        }

        public Visibility OSSDVisibility
        {
            get { return oSSDVisibility; }
            set { oSSDVisibility = value; RaisePropertyChanged("OSSDVisibility"); }
        }
        public Visibility AUX1Visibility
        {
            get { return aUX1Visibility; }
            set { aUX1Visibility = value; RaisePropertyChanged("AUX1Visibility"); }
        }
        public Visibility ReadAndWriteAGVRegion
        {
            get { return readAndWriteAGVRegion; }
            set { readAndWriteAGVRegion = value; RaisePropertyChanged("ReadAndWriteAGVRegion"); }
        }
        public Visibility ReadAndWriteBasicRegion
        {
            get { return readAndWriteBasicRegion; }
            set { readAndWriteBasicRegion = value; RaisePropertyChanged("ReadAndWriteBasicRegion"); }
        }
        public Visibility Output3ratioVisibility
        {
            get { return output3ratioVisibility; }
            set { output3ratioVisibility = value; RaisePropertyChanged("Output3ratioVisibility"); }
        }
        public Visibility Output3SettingVisibility
        {
            get { return output3SettingVisibility; }
            set { output3SettingVisibility = value; RaisePropertyChanged("Output3SettingVisibility"); }
        }
        public Visibility OutputAGVvisibility
        {
            get { return outputAGVvisibility; }
            set { outputAGVvisibility = value; RaisePropertyChanged("OutputAGVvisibility"); }
        }
        public Visibility OutputBasicvisibility
        {
            get { return outputBasicvisibility; }
            set { outputBasicvisibility = value; RaisePropertyChanged("OutputBasicvisibility"); }
        }
        public Visibility OSSD2Visibility
        {
            get { return oSSD2Visibility; }
            set { oSSD2Visibility = value; RaisePropertyChanged("OSSD2Visibility"); }
        }
        /// <summary>
        /// Button2 and Button3 start disabled because their fields default to false, while
        /// button4IsEnable starts true.
        /// </summary>
        public bool Button2IsEnable
        {
            get { return button2IsEnable; }
            set { button2IsEnable = value; RaisePropertyChanged("Button2IsEnable"); }
        }
        public bool Button3IsEnable
        {
            get { return button3IsEnable; }
            set { button3IsEnable = value; RaisePropertyChanged("Button3IsEnable"); }
        }
        public bool Button4IsEnable
        {
            get { return button4IsEnable; }
            set { button4IsEnable = value; RaisePropertyChanged("Button4IsEnable"); }
        }
        public bool CheckBox1
        {
            get { return checkBox1; }
            set { checkBox1 = value; RaisePropertyChanged("CheckBox1"); }
        }
        public bool CheckBox2
        {
            get { return checkBox2; }
            set { checkBox2 = value; RaisePropertyChanged("CheckBox2"); }
        }
        public bool CheckBox3
        {
            get { return checkBox3; }
            set { checkBox3 = value; RaisePropertyChanged("CheckBox3"); }
        }
        public bool CheckBox4
        {
            get { return checkBox4; }
            set { checkBox4 = value; RaisePropertyChanged("CheckBox4"); }
        }

        /// <summary>
        /// Temperature thresholds are stored as ints, so fractional values cannot be held here.
        /// </summary>
        public int HighTempertureIndictorParameterText
        {
            get { return highTempertureIndictorParameterText; }
            set { highTempertureIndictorParameterText = value; RaisePropertyChanged("HighTempertureIndictorParameterText"); }
        }
        public int HighTempertureAlarmParameterText
        {
            get { return highTempertureAlarmParameterText; }
            set { highTempertureAlarmParameterText = value; RaisePropertyChanged("HighTempertureAlarmParameterText"); }
        }

        public int LowTempertureIndictorParameterText
        {
            get { return lowTempertureIndictorParameterText; }
            set { lowTempertureIndictorParameterText = value; RaisePropertyChanged("LowTempertureIndictorParameterText"); }
        }

        public int LowTempertureAlarmParameterText
        {
            get { return lowTempertureAlarmParameterText; }
            set { lowTempertureAlarmParameterText = value; RaisePropertyChanged("LowTempertureAlarmParameterText"); }
        }




        /// <summary>
        /// Selected index for range self-diagnosis; it is stored without bounds checking.
        /// </summary>
        public int RangeSelfDiagnosisSelectedIndex
        {
            get { return rangeSelfDiagnosisSelectedIndex; }
            set { rangeSelfDiagnosisSelectedIndex = value; RaisePropertyChanged("RangeSelfDiagnosisSelectedIndex"); }
        }
        /// <summary>
        /// Holds a zero-based group index, while SwitchAreaAction receives the one-based number.
        /// </summary>
        public int TheCurrentlyActiveAreaGroup
        {
            get { return theCurrentlyActiveAreaGroup; }
            set
            {
                theCurrentlyActiveAreaGroup = value;
                // Passes value + 1, so group 0 becomes 1 and group 2 becomes 3. The field is
                // stored before this call, so if the action is null or throws, the new value is
                // kept but no notification is raised.
                SwitchAreaAction(value + 1);
                RaisePropertyChanged("TheCurrentlyActiveAreaGroup");
            }
        }


        /// <summary>
        /// Four separate self-diagnosis records, two named Black and two named White, each created
        /// up front so that none starts out null.
        /// </summary>
        private SelfDiagnosisData selfDiagnosisDataBlack1 = new SelfDiagnosisData();
        private SelfDiagnosisData selfDiagnosisDataBlack2 = new SelfDiagnosisData();
        private SelfDiagnosisData selfDiagnosisDataWhite1 = new SelfDiagnosisData();
        private SelfDiagnosisData selfDiagnosisDataWhite2 = new SelfDiagnosisData();

        /// <summary>
        /// Title text starts as an empty string rather than null.
        /// </summary>
        string title = "";
        private Version softwareVersion = new Version();
        private TCPModel tCPModel = new TCPModel();
        private Visibility autoVisibility = Visibility.Collapsed;



        /// <summary>
        /// Log lines are kept in an ObservableCollection so that bound lists update as lines are
        /// added.
        /// </summary>
        ObservableCollection<string> logLines = new ObservableCollection<string>();



        /// <summary>
        /// Starts Collapsed, so whatever it controls stays hidden until it is changed.
        /// </summary>
        private Visibility mouseRightButtonDownVisibility = Visibility.Collapsed;






        /// <summary>
        /// Separate fitting models for the default set and for M3, so reading or writing one never
        /// changes the other.
        /// </summary>
        private FittingModel fittingModel = new FittingModel();
        private FittingModel fittingModelM3 = new FittingModel();









        /// <summary>
        /// Echo intensity holder, created up front so that it is never null.
        /// </summary>
        private EchoIntensity echoIntensitys = new EchoIntensity();
        /// <summary>
        /// Timer with a 200 ms interval. Constructing it does not start it, so it raises no Elapsed
        /// events until it is enabled or started.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(200);
        private int outputSelfDiagnosisMode;
        private int output1Binding;
        private int output2Binding;
        private int output3Binding;
        private int output4Binding;
        private int responseTime;
        private int recoveryTime;
        private int oSSD1;
        private int radarModeSelectdeIndex;
        private int oSSD2;
        private string deltaX;
        private string deltaY;
        private string deltalength;


        /// <summary>
        /// 点击写入测高参数
        /// </summary>
        private BaseCommand writeCalibrationParameter;
        /// <summary>
        /// basicVisibility has no initializer, so it starts Visible, whereas backgroundVisibility
        /// and menuBarVisibility start Collapsed.
        /// </summary>
        private Visibility basicVisibility;
        private Visibility backgroundVisibility = Visibility.Collapsed;
        private Visibility menuBarVisibility = Visibility.Collapsed;
        private Visibility aGVVisibility;
        private Visibility bankButtonVisibility;
        private Visibility output1Visibility;
        private Visibility output2Visibility;
        private Visibility output3Visibility;
        private Visibility output4Visibility;
        private bool outPut1IsEnaled;
        private bool outPut2IsEnaled;
        private Visibility oSSDVisibility;
        private Visibility aUX1Visibility;
        private Visibility readAndWriteAGVRegion;
        private Visibility readAndWriteBasicRegion;
        private Visibility output3ratioVisibility;
        private Visibility output3SettingVisibility;
        private Visibility outputAGVvisibility;
        private Visibility outputBasicvisibility;
        /// <summary>
        /// Unlike the other output visibility fields, the second OSSD starts hidden.
        /// </summary>
        private Visibility oSSD2Visibility = Visibility.Collapsed;
        private bool button2IsEnable;
        private bool button3IsEnable;
        /// <summary>
        /// The only button flag initialized to true, so Button4 is enabled from the start.
        /// </summary>
        private bool button4IsEnable = true;
        private bool checkBox1;
        private bool checkBox2;
        private bool checkBox3;
        private bool checkBox4;
        /// <summary>
        /// The four temperature parameter visibilities start Collapsed, so those inputs stay hidden
        /// until switched on.
        /// </summary>
        private Visibility highTempertureIndictorParameterVisibility = Visibility.Collapsed;
        private Visibility highTempertureAlarmParameterVisibility = Visibility.Collapsed;
        private Visibility lowTempertureIndictorParameterVisibility = Visibility.Collapsed;
        private Visibility lowTempertureAlarmParameterVisibility = Visibility.Collapsed;
        private int highTempertureIndictorParameterText;
        private int highTempertureAlarmParameterText;
        private int lowTempertureIndictorParameterText;
        private int lowTempertureAlarmParameterText;
        private int rangeSelfDiagnosisSelectedIndex;
        private int theCurrentlyActiveAreaGroup;
        /// <summary>
        /// Version and build-time strings for M2, M3 and M4; they stay null until read.
        /// </summary>
        private string m2_SoftwareVersion;
        private string m2_SW_BUILD_TIME;
        private string m3_HardwareVersion;
        private string m3_SoftwareVersion;
        private string m3_SW_BUILD_TIME;
        private string m4_HardwareVersion;
        private string m4_SoftwareVersion;
        private string m4_SW_BUILD_TIME;
        /// <summary>
        /// ID and serial-number commands, each paired with the string fields that hold the values.
        /// </summary>
        private BaseCommand readIDAndSN;
        private BaseCommand writeIDAndSN;
        private string mCUID0;
        private string mCUID1;
        private string mCUID2;
        private string mCUID3;
        private string mCUSN0;
        private string mCUSN1;
        private string mCUSN2;
        /// <summary>
        /// Motor parameters are held as doubles and can be read or written through the paired motor
        /// commands.
        /// </summary>
        private double drivingVoltage;
        private double dricingFrequency;
        private BaseCommand readMotorParameter;
        private BaseCommand writeMotorParameter;
        /// <summary>
        /// Separate read and write commands for the default and M3 fitting parameters, matching the
        /// two fitting models.
        /// </summary>
        private BaseCommand readFittingParameter;
        private BaseCommand readFittingParameterM3;
        private BaseCommand writeFittingParameter;
        private BaseCommand writeFittingParameterM3;
        private bool isRealTimeModel;
        private bool buttonIsEnabled;
        private int item;
        private double angle;
        private double actual;
        /// <summary>
        /// Created at declaration, so the EvaluationPoint getter never returns null unless the
        /// property is assigned null.
        /// </summary>
        private ObservableCollection<EvaluationPoint> evaluationPoint = new ObservableCollection<EvaluationPoint>();

        private string noEchoTotalRatio;
        private string multiRegionContinuousNoEchopoints;
        private string leftRightEdgeContinuousNoEchoPoints;
        private string continuousNochoPoints;
        private int blindZoneAssistedDetectionEnabled;
        private int scanPatterns;

        private int productType;
        /// <summary>
        /// Temperature reading stored as a double.
        /// </summary>
        private double temperature;


        /// <summary>
        /// APD settings: serial parts, temperature calibration coefficients, voltage mode,
        /// coefficients and switch, plus a file path and text used with the read, write, open and
        /// compute commands.
        /// </summary>
        private double vBR;
        private double scale;
        private int aPD_SN0;
        private int aPD_SN1;
        private int aPD_SN2;
        private int aPD_TEMP_CALI_K;
        private int aPD_TEMP_CALI_B;
        private int aPD_V_Adjust_Mode;
        private double aPD_V_K;
        private double aPD_V_B;
        private double aPD_V_FixValue;
        private int aPD_V_Switch;
        private string aPDFilePath;
        private BaseCommand readAPD;
        private BaseCommand writeAPD;
        private BaseCommand openAPD;
        private BaseCommand compute;
        private string aPDText;
        /// <summary>
        /// LDD settings laid out like the APD block above, with their own file path, text and
        /// commands.
        /// </summary>
        private int lDD_SN0;
        private int lDD_SN1;
        private int lDD_SN2;
        private int lDD_TEMP_CALI_K;
        private int lDD_TEMP_CALI_B;
        private int lDD_V_Adjust_Mode;
        private double lDD_V_K;
        private double lDD_V_B;
        private double lDD_V_FixValue;
        private int lDD_V_Switch;
        private string lDDFilePath;
        private BaseCommand readLDD;
        private BaseCommand writeLDD;
        private BaseCommand openLDD;
        private string lDDText;
        /// <summary>
        /// AGC and VMAG settings, together with feedback and TOF limits for the black and white
        /// laser self-tests.
        /// </summary>
        private int aGC_Adjust_Mode;
        private int aGC_Value;
        private double aGC_V_Left;
        private double aGC_V_Right;
        private int aGC_MAX_LIMITE;
        private int aGC_MIN_LIMITE;
        private int vMAG_Adjust_Mode;
        private double vMAG_Value;
        private double cFD_Value;
        private int laser_BlackTest_Feedback_Limit_Lower;
        private int laser_BlackTest_Feedback_Limit_Upper;
        private int laser_WhiteTest_Feedback_Limit_Lower;
        private int laser_WhiteTest_Feedback_Limit_Upper;
        private int laserSelfTest_WhiteTOFLower;
        private int laserSelfTest_WhiteTOFUpper;
        private BaseCommand readAGC;
        private BaseCommand writeAGC;
        /// <summary>
        /// Live LDD and APD readings of temperature, voltage and high-voltage target, kept as
        /// doubles.
        /// </summary>
        private double lDD_Temp;
        private double lDD_V;
        private double lDD_HV_Obj;
        private double aPD_Temp;
        private double aPD_V;
        private double aPD_HV_Obj;

        /// <summary>
        /// Per-measurement echo and timing readings, with raw, true and deviation distances kept as
        /// ints.
        /// </summary>
        private double echo_Intensity_ADC;
        private double echo_GP22_STAT;
        private int tOF;
        private int echo_GP22_STAT_PulseWidth;
        private int echo_Pulse_Width_Time;
        private int rraw;
        private int deviation;
        private int rtrue;
        private int aGC_Feedback_ADC;
        private int aGC_DA;
        private int aGC;
        private string sTAT;
        private double distance;
        private BaseCommand modeSetting;
        private BaseCommand testReadData;
        /// <summary>
        /// Statistic inputs such as actual distance, maximum deviation, moving-average window and
        /// fit intervals are ints; results are collected as text.
        /// </summary>
        private string resultStatisticText;
        private int actualDistance;
        private int maxDeviation;
        private int maWindow;
        private int fitIntervalA;
        private int fitIntervalB;
        private int residualDeviation;
        private BaseCommand statisticsCommand;
        private BaseCommand readAllData;
        private BaseCommand writeAllData;


        /// <summary>
        /// Created empty at declaration, so results can be added without a null check.
        /// </summary>
        List<ResultStatistic> ResultStatistics = new List<ResultStatistic>();
        /// <summary>
        /// 拟合距离
        /// </summary>
        private double fitDistance;


        /// <summary>
        /// Public communication channel. It stays null until assigned, so any code that uses it
        /// must run after it is set.
        /// </summary>
        public ICommunication Communication;

        /// <summary>
        /// Public counter that starts at 1.
        /// </summary>
        public int id = 1;


        /// <summary>
        /// Public byte fields with values 1 and 2. As fields rather than constants, they can be
        /// changed at run time.
        /// </summary>
        public byte CommunicationMCUID = 1;
        public byte RangingMCUID = 2;
        /// <summary>
        /// 频率
        /// </summary>
        private int frequency;
        /// <summary>
        /// Running totals, one for samples and one for errors, both starting at 0.
        /// </summary>
        private int _sum;
        private int _errornum;
        private string testResult;
        /// <summary>
        /// Created at declaration, so test results can be added immediately.
        /// </summary>
        private ObservableCollection<string> testResults = new ObservableCollection<string>();
        /// <summary>
        /// Start angle, finish angle and resolution are ints that start at 0.
        /// </summary>
        private int startAngle;
        private int finishAngle;
        private int resolution;
        private ObservableCollection<string> networkCards = new ObservableCollection<string>();
        /// <summary>
        /// Assigned once in the constructor and kept in step with the adapter description list by
        /// index.
        /// </summary>
        private readonly List<NetworkInterface> NetworkInterfaces;
        private int networkSelectedIndex;
        private BaseCommand startScanning;
        private string iP;
        private ObservableCollection<ScanResult> scanResults = new ObservableCollection<ScanResult>();
        /// <summary>
        /// Starts with 100 free slots, so up to 100 holders can enter at once before the next Wait
        /// blocks.
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(100);
        /// <summary>
        /// Eight separate write commands, one field each.
        /// </summary>
        private BaseCommand write1;
        private BaseCommand write2;
        private BaseCommand write3;
        private BaseCommand write4;
        private BaseCommand write5;
        private BaseCommand write6;
        private BaseCommand write7;
        private BaseCommand write8;

        /// <summary>
        /// Kept as a RelayCommand, while most other commands here are BaseCommand fields.
        /// </summary>
        private RelayCommand resultListSelected;
        /// <summary>
        /// 读取旋转速度
        /// </summary>
        private BaseCommand readRotateSpeed;
        /// <summary>
        /// 电机旋转时稳定状态下的角点平均转角速度
        /// </summary>
        private double averageRotationalSpeedOfTheAnglePoint;
        /// <summary>
        /// Alert and hazard scores and warning and danger states for M2 and M3. The fields ending
        /// in E hold the matching evaluation results.
        /// </summary>
        private int m2AlertPointScore;
        private int m2HazardPointCount;
        private int m3AlertPointScore;
        private int m3HazardPointCount;
        private int m2WarningStatus;
        private int m2DangerStatus;
        private int m3WarningStatus;
        private int m3DangerStatus;
        /// <summary>
        /// 预警点计数评价结果
        /// </summary>
        private int m2AlertPointScoreE;
        /// <summary>
        /// 危险点计数评价结果
        /// </summary>
        private int m2HazardPointCountE;
        private int m3AlertPointScoreE;
        private int m3HazardPointCountE;
        private int m2WarningStatusE;
        private int m2DangerStatusE;
        private int m3WarningStatusE;
        private int m3DangerStatusE;
        /// <summary>
        /// 杂散光密度点个数
        /// </summary>
        private int stainDetection;
        /// <summary>
        ///  测距比对结果总数
        /// </summary>
        private int distanceMeasurementComparison;
        /// <summary>
        /// 温飘比对结果总数
        /// </summary>
        private int comparisonOfLDDTemperatures;
        /// <summary>
        /// LDD偏压比对结果总数
        /// </summary>
        private int lDDBiasComparison;
        /// <summary>
        /// APD温度对比结果总数
        /// </summary>
        private int comparisonOfAPDTemperatures;
        /// <summary>
        /// APD偏压比对
        /// </summary>
        private int aPDBiasComparison;
        /// <summary>
        /// 级联口输入
        /// </summary>
        private int cascadeInputComparison;
        /// <summary>
        /// 平均转速
        /// </summary>
        private double movingAverageRotationalSpeed;
        /// <summary>
        /// 电机分析结果
        /// </summary>
        private string motorAnalysisResults;

        /// <summary>
        /// Per-lap motor speed and acceleration series, in radians and in revolutions, with one
        /// double array per entry; all four lists start empty.
        /// </summary>
        private List<double[]> MotorInstantSpeedInRad = new List<double[]>();
        private List<double[]> MotorInstantSpeedInR = new List<double[]>();
        private List<double[]> MotorInstantSpeedAccInR = new List<double[]>();
        private List<double[]> MotorInstantSpeedAccInRad = new List<double[]>();

        /// <summary>
        /// Commands that draw the instantaneous velocity, acceleration and specified-angle charts
        /// from the speed series.
        /// </summary>
        private BaseCommand drawInstantaneousVelocity;
        private BaseCommand drawAcceleration;
        private BaseCommand drawSpecifiedAngle;
        /// <summary>
        /// Status brushes all start as LS01Color.LightGray until a status changes them.
        /// </summary>
        private SolidColorBrush alertZoneStatus = LS01Color.LightGray;
        private SolidColorBrush monitoringAreaErrorStatus = LS01Color.LightGray;
        private SolidColorBrush dangerousAreaStatus = LS01Color.LightGray;
        private SolidColorBrush alertZoneStatus2 = LS01Color.LightGray;

        /// <summary>
        /// 读取旋转速度内容
        /// </summary>
        private string readRotateSpeedContent = "读取";

        /// <summary>
        /// 探测旋转速度趋势图圈数
        /// </summary>
        private string trendChartNumberOfTurns = "0";
        /// <summary>
        /// 加速度趋势图圈数
        /// </summary>
        private string acceleratedSpeedChartNumberOfTurns = "0";

        /// <summary>
        /// 指定角度
        /// </summary>
        private string specifiedAngle = "90";
        /// <summary>
        /// Fitting progress value and its accompanying text.
        /// </summary>
        private double fittingProgress;
        private string fittingText;
        /// <summary>
        /// Chart series collections created at declaration, so they can be bound and filled without
        /// null checks.
        /// </summary>
        private ObservableCollection<LineDataPoint> _data = new ObservableCollection<LineDataPoint>();
        /// <summary>
        /// 探测旋转速度趋势图
        /// </summary>
        private ObservableCollection<LineDataPoint> trendChartOfInstantaneousAngularVelocity = new ObservableCollection<LineDataPoint>();

        /// <summary>
        /// 加速度变化图
        /// </summary>
        private ObservableCollection<LineDataPoint> changeInAngularAcceleration = new ObservableCollection<LineDataPoint>();
        /// <summary>
        /// 指定角度下的瞬时速度
        /// </summary>
        private ObservableCollection<LineDataPoint> instantaneousSpeedAtASpecifiedAngle = new ObservableCollection<LineDataPoint>();



        /// <summary>
        /// The default matching model is public while the M3 model is private; both are created at
        /// declaration.
        /// </summary>
        public MatchingModel matchingModel = new MatchingModel();
        private MatchingModel matchingModelM3 = new MatchingModel();




        /// <summary>
        /// 540 slots, all 0.0 until filled.
        /// </summary>
        double[] fitScanDistances = new double[540];




        /// <summary>
        /// Default test sizes: 200 for the count and 250 for the laps.
        /// </summary>
        private int testCount = 200;
        private int testLaps = 250;

        /// <summary>
        /// Initialized here, so the constructor's loop can add rows straight away.
        /// </summary>
        private ObservableCollection<FinishedProductTestModel> m1FinishedProductTestModels = new ObservableCollection<FinishedProductTestModel>();
        private ObservableCollection<FinishedProductTestModel> m3FinishedProductTestModels = new ObservableCollection<FinishedProductTestModel>();
        /// <summary>
        /// Delete command for a selected row.
        /// </summary>
        private RelayCommand deleteCommand;
        /// <summary>
        /// Window size for the moving average, defaulting to 3.
        /// </summary>
        private int numberOfMovingAverages = 3;
        private ObservableCollection<LineDataPoint> movingAverageSpeed = new ObservableCollection<LineDataPoint>();
        /// <summary>
        /// 拟合
        /// </summary>
        public BaseCommand linearFittingCommand;
        /// <summary>
        /// Starts Collapsed, so the item controls stay hidden until shown.
        /// </summary>
        private Visibility itemControlVisibility = Visibility.Collapsed;
        /// <summary>
        /// Commands and inputs for adding test points and running the finished-product test.
        /// </summary>
        private BaseCommand addTestPointsCommand;
        private double testAngle;
        private BaseCommand finishedProductTestingCommand;
        private int productTestSelected;
        /// <summary>
        /// Command field for clearing the log.
        /// </summary>
        private BaseCommand logClearCommand;
    }
}

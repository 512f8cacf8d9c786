/*
 * Holds one set of device settings as int properties for binding, plus TimeItemSource, an
 * ObservableCollection<int> of selectable time values. Every setter stores its value and calls
 * RaisePropertyChanged with nameof the property, so notification names follow renames. ScanCycle
 * and RunningMode are the only setters that do more: each clears TimeItemSource and refills it
 * from both current values. For any pair of values the resulting list is the same, whichever of
 * the two is assigned last. No setter validates its input or compares it with the old value.
 */
using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    public class LS01_SF_V2_SetModel : NotificationObject
    {
        /// <summary>
        /// Password is an int like the other settings and is stored and notified exactly as
        /// assigned.
        /// </summary>
        private int password;

        public int Password
        {
            get { return password; }
            set 
            {
                password = value;
                // nameof yields the property's name at compile time, so renaming the property also
                // updates the notification string.
                RaisePropertyChanged(nameof(Password));
            }
        }

        private int language;

        public int Language
        {
            get { return language; }
            set
            {
                language = value;
                RaisePropertyChanged(nameof(Language));
            }
        }

        private int _applicationAlgorithmType;

        public int ApplicationAlgorithmType
        {
            get { return _applicationAlgorithmType; }
            set
            {
                _applicationAlgorithmType = value;
                RaisePropertyChanged(nameof(ApplicationAlgorithmType));
            }
        }

        private int _scanCycle;

        /// <summary>
        /// The setter rebuilds TimeItemSource before raising its own notification, so a listener
        /// reacting to the ScanCycle change already sees the new list.
        /// </summary>
        public int ScanCycle
        {
            get { return _scanCycle; }
            set
            {
                _scanCycle = value;
                TimeItemSource.Clear();
                // Uses the field just assigned. For example, ScanCycle 5 gives 40 + 5 * 2 = 50. A
                // negative value is accepted: ScanCycle -20 gives 0, which makes every list entry
                // 0.
                int baseTime = 40 + _scanCycle * 2;
                // RunningMode 1 doubles the base, so ScanCycle 5 gives 100; any other RunningMode
                // value leaves the base unchanged.
                if (RunningMode == 1)
                {
                    baseTime *= 2;
                }
                // Adds 15 multiples, from 2 to 16 times the base. A base of 50 gives 100, 150,
                // ..., 800, and a base of 100 gives 200, 300, ..., 1600. The Clear and each Add
                // raise their own collection change on TimeItemSource.
                for (int i = 2; i <= 16; i++)
                {

                    TimeItemSource.Add(i * baseTime);
                }
                RaisePropertyChanged(nameof(ScanCycle));
            }
        }

        private int runningMode;
        /// <summary>
        /// Repeats the ScanCycle rebuild, using the new runningMode field and the ScanCycle
        /// property. The formula is the same in both setters, so the list depends only on the two
        /// stored values.
        /// </summary>
        public int RunningMode
        {
            get { return runningMode; }
            set
            {
                runningMode = value;
                // TimeItemSource must not be null here or in ScanCycle's setter, because both call
                // Clear on it directly.
                TimeItemSource.Clear();
                int baseTime = 40 + ScanCycle* 2;
                if (runningMode == 1)
                {
                    baseTime *= 2;
                }
                for (int i = 2; i <= 16; i++)
                {

                    TimeItemSource.Add(i * baseTime);
                }
                RaisePropertyChanged(nameof(RunningMode));
            }
        }

        private int pNType;

        public int PNType
        {
            get { return pNType; }
            set
            {
                pNType = value;
                RaisePropertyChanged(nameof(PNType));
            }
        }

        private int _responseTime;

        /// <summary>
        /// ResponseTime is an independent int. Nothing here checks it against TimeItemSource, so
        /// after a rebuild it can hold a value the list no longer offers.
        /// </summary>
        public int ResponseTime
        {
            get { return _responseTime; }
            set
            {
                _responseTime = value;
                RaisePropertyChanged(nameof(ResponseTime));
            }
        }

        private int _recoveryTime;

        public int RecoveryTime
        {
            get { return _recoveryTime; }
            set { _recoveryTime = value;
                RaisePropertyChanged(nameof(RecoveryTime));
            }
        }
        /// <summary>
        /// Created at construction, so the ScanCycle and RunningMode setters have a collection to
        /// Clear and Add to even before anyone assigns TimeItemSource, including inside an object
        /// initializer.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<int> timeItemSource = new
        System.Collections.ObjectModel.ObservableCollection<int>();

        public System.Collections.ObjectModel.ObservableCollection<int> TimeItemSource
        {
            get { return timeItemSource; }
            // Replacing the collection notifies under TimeItemSource. Later ScanCycle or
            // RunningMode changes refill the new instance, and a listener still holding the old
            // one sees no further changes.
            set
            {
                timeItemSource = value;
                RaisePropertyChanged(nameof(TimeItemSource));
            }
        }

        private int regionSwitchingMethod;

        public int RegionSwitchingMethod
        {
            get { return regionSwitchingMethod; }
            set { regionSwitchingMethod = value;
                RaisePropertyChanged(nameof(RegionSwitchingMethod));
            }
        }

        private int _inputFunctionConfiguration;

        public int InputFunctionConfiguration
        {
            get { return _inputFunctionConfiguration; }
            set { _inputFunctionConfiguration = value;
                RaisePropertyChanged(nameof(InputFunctionConfiguration));
            }
        }

        private int outputRecoveryMode;

        public int OutputRecoveryMode
        {
            get { return outputRecoveryMode; }
            set { outputRecoveryMode = value;
                RaisePropertyChanged(nameof(OutputRecoveryMode));
            }
        }

        private int _outputSelfDiagnosisMode;

        public int OutputSelfDiagnosisMode
        {
            get { return _outputSelfDiagnosisMode; }
            set {
                _outputSelfDiagnosisMode = value;
                RaisePropertyChanged(nameof(OutputSelfDiagnosisMode));
            }
        }

        private int laserRangingBlackSampleSelfDiagnosis;

        public int LaserRangingBlackSampleSelfDiagnosis
        {
            get { return laserRangingBlackSampleSelfDiagnosis; }
            set { laserRangingBlackSampleSelfDiagnosis = value;
                RaisePropertyChanged(nameof(LaserRangingBlackSampleSelfDiagnosis));
            }
        }

        private int laserRangingWhiteSampleSelfDiagnosis;

        public int LaserRangingWhiteSampleSelfDiagnosis
        {
            get { return laserRangingWhiteSampleSelfDiagnosis; }
            set { laserRangingWhiteSampleSelfDiagnosis = value;
                RaisePropertyChanged(nameof(LaserRangingWhiteSampleSelfDiagnosis));
            }
        }

        private int laserEmissionSwitch;

        public int LaserEmissionSwitch
        {
            get { return laserEmissionSwitch; }
            set { laserEmissionSwitch = value;
                RaisePropertyChanged(nameof(LaserEmissionSwitch));
            }
        }

        private int oSSD34OutputLogic;

        /// <summary>
        /// From here on, the OSSD and AUX logic and indication properties are plain int codes, each
        /// stored and notified on its own. Nothing links the logic and indication values of the
        /// same output.
        /// </summary>
        public int OSSD34OutputLogic
        {
            get { return oSSD34OutputLogic; }
            set {
                oSSD34OutputLogic = value;
                RaisePropertyChanged(nameof(OSSD34OutputLogic));
            }
        }

        private int oSSD34OutputIndication;

        public int OSSD34OutputIndication
        {
            get { return oSSD34OutputIndication; }
            set
            {
                oSSD34OutputIndication= value;
                RaisePropertyChanged(nameof(OSSD34OutputIndication));
            }
        }

        private int oSSD12OutputLogic;

        public int OSSD12OutputLogic
        {
            get { return oSSD12OutputLogic; }
            set
            {
                oSSD12OutputLogic = value;
                RaisePropertyChanged(nameof(OSSD12OutputLogic));
            }
        }

        private int oSSD12OutputIndication;

        public int OSSD12OutputIndication
        {
            get { return oSSD12OutputIndication; }
            set { oSSD12OutputIndication = value;
                RaisePropertyChanged(nameof(OSSD12OutputIndication));
            }
        }

        private int aUX1OutputLogic;

        public int AUX1OutputLogic
        {
            get { return aUX1OutputLogic; }
            set
            {
                aUX1OutputLogic = value;
                RaisePropertyChanged(nameof(AUX1OutputLogic));
            }
        }

        private int aUX2OutputLogic;

        public int AUX2OutputLogic
        {
            get { return aUX2OutputLogic; }
            set
            {
                aUX2OutputLogic = value;
                RaisePropertyChanged(nameof(AUX2OutputLogic));
            }
        }

        private int aUX3OutputLogic;

        public int AUX3OutputLogic
        {
            get { return aUX3OutputLogic; }
            set
            {
                aUX3OutputLogic = value;
                RaisePropertyChanged(nameof(AUX3OutputLogic));
            }
        }
        private int aUX4OutputLogic;

        public int AUX4OutputLogic
        {
            get { return aUX4OutputLogic; }
            set
            {
                aUX4OutputLogic = value;
                RaisePropertyChanged(nameof(AUX4OutputLogic));
            }
        }

        private int aUX5OutputLogic;

        public int AUX5OutputLogic
        {
            get { return aUX5OutputLogic; }
            set
            {
                aUX5OutputLogic = value;
                RaisePropertyChanged(nameof(AUX5OutputLogic));
            }
        }

        private int aUX6OutputLogic;

        public int AUX6OutputLogic
        {
            get { return aUX6OutputLogic; }
            set
            {
                aUX6OutputLogic = value;
                RaisePropertyChanged(nameof(AUX6OutputLogic));
            }
        }

        private int aUX1OutputIndication;

        public int AUX1OutputIndication
        {
            get { return aUX1OutputIndication; }
            set { aUX1OutputIndication = value;
                RaisePropertyChanged(nameof(AUX1OutputIndication));
            }
        }

        private int aUX2OutputIndication;

        public int AUX2OutputIndication
        {
            get { return aUX2OutputIndication; }
            set { aUX2OutputIndication = value;
                RaisePropertyChanged(nameof(AUX2OutputIndication));
            }
        }

        private int aUX3OutputIndication;

        public int AUX3OutputIndication
        {
            get { return aUX3OutputIndication; }
            set { aUX3OutputIndication = value;
                RaisePropertyChanged(nameof(AUX3OutputIndication));
            }
        }

        private int aUX4OutputIndication;

        public int AUX4OutputIndication
        {
            get { return aUX4OutputIndication; }
            set { aUX4OutputIndication = value;
                RaisePropertyChanged(nameof(AUX4OutputIndication));
            }
        }

        private int aUX5OutputIndication;

        public int AUX5OutputIndication
        {
            get { return aUX5OutputIndication; }
            set { aUX5OutputIndication = value;
                RaisePropertyChanged(nameof(AUX5OutputIndication));
            }
        }

        private int aUX6OutputIndication;

        public int AUX6OutputIndication
        {
            get { return aUX6OutputIndication; }
            set { aUX6OutputIndication = value;
                RaisePropertyChanged(nameof(AUX6OutputIndication));
            }
        }
        private int objectEntersTheDetectionSize;

        /// <summary>
        /// The detection-size, blind-zone and point-limit settings are ints stored as given. No
        /// ordering between related values, such as the In and Out point limits, is enforced.
        /// </summary>
        public int ObjectEntersTheDetectionSize
        {
            get { return objectEntersTheDetectionSize; }
            set { objectEntersTheDetectionSize = value;
                RaisePropertyChanged(nameof(ObjectEntersTheDetectionSize));
            }
        }

        private int objectExceedsTheDetectionSize;

        public int ObjectExceedsTheDetectionSize
        {
            get { return objectExceedsTheDetectionSize; }
            set { objectExceedsTheDetectionSize = value;
                RaisePropertyChanged(nameof(ObjectExceedsTheDetectionSize));
            }
        }

        private int _detectionOfBlindZoneDistanceLimits;

        public int DetectionOfBlindZoneDistanceLimits
        {
            get { return _detectionOfBlindZoneDistanceLimits; }
            set { _detectionOfBlindZoneDistanceLimits = value;
                RaisePropertyChanged(nameof(DetectionOfBlindZoneDistanceLimits));
            }
        }

        private int _inObjectDetectionPointLimit;

        public int InObjectDetectionPointLimit
        {
            get { return _inObjectDetectionPointLimit; }
            set { _inObjectDetectionPointLimit = value;
                RaisePropertyChanged(nameof(InObjectDetectionPointLimit));
            }
        }

        private int _outObjectDetectionPointLimit;

        public int OutObjectDetectionPointLimit
        {
            get { return _outObjectDetectionPointLimit; }
            set { _outObjectDetectionPointLimit = value;
                RaisePropertyChanged(nameof(OutObjectDetectionPointLimit));
            }
        }

        private int _highTemperatureIndicatorParameterText;

        /// <summary>
        /// HighTempertureIndictorParameterText and its three siblings are spelled differently from
        /// their fields. nameof ties each notification to the property spelling, and despite the
        /// Text suffix each one holds an int.
        /// </summary>
        public int HighTempertureIndictorParameterText
        {
            get { return _highTemperatureIndicatorParameterText; }
            set { _highTemperatureIndicatorParameterText = value;
                RaisePropertyChanged(nameof(HighTempertureIndictorParameterText));
            }
        }

        private int _highTemperatureAlarmParameterText;

        public int HighTempertureAlarmParameterText
        {
            get { return _highTemperatureAlarmParameterText; }
            set { _highTemperatureAlarmParameterText = value;
                RaisePropertyChanged(nameof(HighTempertureAlarmParameterText));
            }
        }

        private int _lowTemperatureIndicatorParameterText;

        public int LowTempertureIndictorParameterText
        {
            get { return _lowTemperatureIndicatorParameterText; }
            set { _lowTemperatureIndicatorParameterText = value;
                RaisePropertyChanged(nameof(LowTempertureIndictorParameterText));
            }
        }

        private int _lowTemperatureAlarmParameterText;

        public int LowTempertureAlarmParameterText
        {
            get { return _lowTemperatureAlarmParameterText; }
            set { _lowTemperatureAlarmParameterText = value;
                RaisePropertyChanged(nameof(LowTempertureAlarmParameterText));
            }
        }
    }
}

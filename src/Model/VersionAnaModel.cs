using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    /// <summary>
    /// Light-curtain version shown by MainViewModel.VersionAna, set from the version event in MainWindow.14.xaml.cs.
    /// DeviceRunningTime is the text "{hours}小时".
    /// </summary>
    public class VersionAnaModel : NotificationObject
    {
        private string softwareVersion;
        private string hardwareVersion;
        private string deviceRunningTime;

        public string SoftwareVersion
        {
            get { return softwareVersion; }
            set { softwareVersion = value;
                RaisePropertyChanged("SoftwareVersion");
            }
        }

        public string HardwareVersion
        {
            get { return hardwareVersion; }
            set { hardwareVersion = value;
                RaisePropertyChanged("HardwareVersion");
            }
        }

        public string DeviceRunningTime
        {
            get { return deviceRunningTime; }
            set { deviceRunningTime = value;
                RaisePropertyChanged("DeviceRunningTime");
            }
        }
    }
}

using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    /// <summary>
    /// Light-curtain status shown by MainViewModel.ReceiveStatusAna, set from the status events in MainWindow.14.xaml.cs.
    /// </summary>
    public class ReceiveStatusAnaModel : NotificationObject
    {
        private int errorStatus;
        private int prohibitionField;
        private int b1Field;
        private int b2Field;
        private int warnField;
        private int mutingField;
        private int monitorStatus;
        private int hardwareStatus;
        private int signalOutputType;
        private int signalOutputStatus;

        public int ErrorStatus
        {
            get { return errorStatus; }
            set { errorStatus = value;
                RaisePropertyChanged("ErrorStatus");
            }
        }

        public int ProhibitionField
        {
            get { return prohibitionField; }
            set { prohibitionField = value;
                RaisePropertyChanged("ProhibitionField");
            }
        }

        public int B1Field
        {
            get { return b1Field; }
            set { b1Field = value;
                RaisePropertyChanged("B1Field");
            }
        }

        public int B2Field
        {
            get { return b2Field; }
            set { b2Field = value;
                RaisePropertyChanged("B2Field");
            }
        }

        public int WarnField
        {
            get { return warnField; }
            set { warnField = value;
                RaisePropertyChanged("WarnField");
            }
        }

        public int MutingField
        {
            get { return mutingField; }
            set { mutingField = value;
                RaisePropertyChanged("MutingField");
            }
        }

        public int MonitorStatus
        {
            get { return monitorStatus; }
            set { monitorStatus = value;
                RaisePropertyChanged("MonitorStatus");
            }
        }

        public int HardwareStatus
        {
            get { return hardwareStatus; }
            set { hardwareStatus = value;
                RaisePropertyChanged("HardwareStatus");
            }
        }

        public int SignalOutputType
        {
            get { return signalOutputType; }
            set { signalOutputType = value;
                RaisePropertyChanged("SignalOutputType");
            }
        }

        public int SignalOutputStatus
        {
            get { return signalOutputStatus; }
            set { signalOutputStatus = value;
                RaisePropertyChanged("SignalOutputStatus");
            }
        }
    }
}

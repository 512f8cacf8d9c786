using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    /// <summary>
    /// Laser self-test result of one target (black or white): TOF status and result, pulse-width
    /// status and result, as read by ReadSelfDiagnosis. The view model only assigns these
    /// properties on a bound instance, so each raises PropertyChanged.
    /// </summary>
    public class SelfDiagnosisData : NotificationObject
    {
        private int tOF_Stat;

        public int TOF_Stat
        {
            get { return tOF_Stat; }
            set
            {
                tOF_Stat = value;
                RaisePropertyChanged("TOF_Stat");
            }
        }

        private int tOF_Result;

        public int TOF_Result
        {
            get { return tOF_Result; }
            set
            {
                tOF_Result = value;
                RaisePropertyChanged("TOF_Result");
            }
        }

        private int pW_Stat;

        public int PW_Stat
        {
            get { return pW_Stat; }
            set
            {
                pW_Stat = value;
                RaisePropertyChanged("PW_Stat");
            }
        }

        private int pW_Result;

        public int PW_Result
        {
            get { return pW_Result; }
            set
            {
                pW_Result = value;
                RaisePropertyChanged("PW_Result");
            }
        }
    }
}

using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    /// <summary>
    /// One SF_V2 fitting sample: the echo pulse height time and raw distance from the scanner,
    /// the reference distance (Rtrue), their difference Rraw - Rtrue (the fit's y value) and the
    /// absolute residual after the fit. AbsDev is set on rows already shown, so it raises
    /// PropertyChanged like the others.
    /// </summary>
    public class SF_V2_Fitting_Data : NotificationObject
    {
        private int echo_Pulse_Height_Time;

        public int Echo_Pulse_Height_Time
        {
            get { return echo_Pulse_Height_Time; }
            set
            {
                echo_Pulse_Height_Time = value;
                RaisePropertyChanged("Echo_Pulse_Height_Time");
            }
        }

        private int rraw;

        public int Rraw
        {
            get { return rraw; }
            set
            {
                rraw = value;
                RaisePropertyChanged("Rraw");
            }
        }

        private int rtrue;

        public int Rtrue
        {
            get { return rtrue; }
            set
            {
                rtrue = value;
                RaisePropertyChanged("Rtrue");
            }
        }

        private int differenceValue;

        public int DefferenceValue
        {
            get { return differenceValue; }
            set
            {
                differenceValue = value;
                RaisePropertyChanged("DefferenceValue");
            }
        }

        private int absDev;

        public int AbsDev
        {
            get { return absDev; }
            set
            {
                absDev = value;
                RaisePropertyChanged("AbsDev");
            }
        }
    }
}

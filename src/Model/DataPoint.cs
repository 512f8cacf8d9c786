using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    /// <summary>
    /// One polygon corner entered in NumericalPlotting: its row number, angle Q (degrees) and
    /// distance R (mm) as typed. IDs are renumbered after a delete, so ID raises PropertyChanged.
    /// </summary>
    public class DataPoint : NotificationObject
    {
        private string iD;

        public string ID
        {
            get { return iD; }
            set
            {
                iD = value;
                RaisePropertyChanged("ID");
            }
        }

        private string q;

        public string Q
        {
            get { return q; }
            set
            {
                q = value;
                RaisePropertyChanged("Q");
            }
        }

        private string r;

        public string R
        {
            get { return r; }
            set
            {
                r = value;
                RaisePropertyChanged("R");
            }
        }
    }
}

using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    /// <summary>
    /// One chart point. Setting X or Y raises PropertyChanged so bound series redraw.
    /// </summary>
    public class LineDataPoint : NotificationObject
    {
        private double x;

        public double X
        {
            get { return x; }
            set {
                x = value;
                RaisePropertyChanged("X");
            }
        }
        private double y;

        public double Y
        {
            get { return y; }
            set {
                y = value;
                RaisePropertyChanged("Y");
            }
        }

    }
}

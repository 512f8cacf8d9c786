using IXRALIN.ViewModel.Common;
using System;

namespace IXRALIN.Model
{
    /// <summary>
    /// One chart point. Setting X or Y raises PropertyChanged so bound series redraw.
    /// </summary>
    public class LineDataPoint : NotificationObject
    {
        public LineDataPoint()
        {
        }

        /// <summary>
        /// A point with X and Y rounded to the given number of decimals. Each chart passes one
        /// precision for all its series (3 for angle/distance, 4 for the wave chart).
        /// </summary>
        public LineDataPoint(double x, double y, int decimals)
        {
            X = Math.Round(x, decimals);
            Y = Math.Round(y, decimals);
        }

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

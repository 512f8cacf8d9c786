/*
 * Holds the entry values of a numerical plotting window for binding. Each property setter stores
 * the new value and raises PropertyChanged with its own name as a literal string, even when the
 * value is unchanged. The polygon part keeps its points in an observable collection, together with
 * a next-number counter and a selected-row index. ToClose differs from the rest in that it
 * notifies only when it is set to true.
 */
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using System.Collections.ObjectModel;

namespace IXRALIN.ViewModel
{
    /// <summary>
    /// Data of the NumericalPlotting window: the line, rectangle and circle inputs (angle Q in
    /// degrees, distance R in mm), the polygon's points, the next point's number and the selected
    /// row. Setting ToClose to true closes the window.
    /// </summary>
    public class NumericalPlottingViewModel : NotificationObject
    {
        #region 直线
        private double lineATextQ;
        public double LineATextQ
        {
            get { return lineATextQ; }
            // The string must match the property name exactly; a mismatch leaves bound controls
            // showing the old value without any error.
            set { lineATextQ = value; RaisePropertyChanged("LineATextQ"); }
        }
        private double lineATextR;
        public double LineATextR
        {
            get { return lineATextR; }
            set { lineATextR = value; RaisePropertyChanged("LineATextR"); }
        }
        private double lineBTextQ;
        public double LineBTextQ
        {
            get { return lineBTextQ; }
            set { lineBTextQ = value; RaisePropertyChanged("LineBTextQ"); }
        }
        private double lineBTextR;
        public double LineBTextR
        {
            get { return lineBTextR; }
            set { lineBTextR = value; RaisePropertyChanged("LineBTextR"); }
        }
        #endregion

        #region 矩形
        private double rectangleTextQ;
        public double RectangleTextQ
        {
            get { return rectangleTextQ; }
            set { rectangleTextQ = value; RaisePropertyChanged("RectangleTextQ"); }
        }
        private double rectangleTextR;
        public double RectangleTextR
        {
            get { return rectangleTextR; }
            set { rectangleTextR = value; RaisePropertyChanged("RectangleTextR"); }
        }
        private double rectangleWidth1;
        public double RectangleWidth1
        {
            get { return rectangleWidth1; }
            set { rectangleWidth1 = value; RaisePropertyChanged("RectangleWidth1"); }
        }
        private double rectangleWidth2;
        public double RectangleWidth2
        {
            get { return rectangleWidth2; }
            set { rectangleWidth2 = value; RaisePropertyChanged("RectangleWidth2"); }
        }
        private double rectangleHeight;
        public double RectangleHeight
        {
            get { return rectangleHeight; }
            set { rectangleHeight = value; RaisePropertyChanged("RectangleHeight"); }
        }
        #endregion

        #region 圆
        private double cricleQ;
        /// <summary>
        /// Binding paths must use the name CricleQ as it is spelled here, since the notification
        /// string repeats it.
        /// </summary>
        public double CricleQ
        {
            get { return cricleQ; }
            set { cricleQ = value; RaisePropertyChanged("CricleQ"); }
        }
        private double cricleR;
        public double CricleR
        {
            get { return cricleR; }
            set { cricleR = value; RaisePropertyChanged("CricleR"); }
        }
        private double r;
        /// <summary>
        /// 圆的半径
        /// </summary>
        public double R
        {
            get { return r; }
            set { r = value; RaisePropertyChanged("R"); }
        }
        #endregion

        #region 多边形
        // Same type as DataPoint.Q/R: Add assigns them to the new point as they are.
        private string polygonQ = "0";
        /// <summary>
        /// Kept as text, so no numeric check or conversion happens in this class; an empty or
        /// non-numeric entry is stored as it is.
        /// </summary>
        public string PolygonQ
        {
            get { return polygonQ; }
            set { polygonQ = value; RaisePropertyChanged("PolygonQ"); }
        }
        private string polygonR = "0";
        public string PolygonR
        {
            get { return polygonR; }
            set { polygonR = value; RaisePropertyChanged("PolygonR"); }
        }
        private ObservableCollection<DataPoint> dataPoints = new ObservableCollection<DataPoint>();
        public ObservableCollection<DataPoint> DataPoints
        {
            get { return dataPoints; }
            // Replacing the whole collection raises DataPoints so the table rebinds; adding or
            // removing items is reported by the collection itself and does not pass through this
            // setter.
            set { dataPoints = value; RaisePropertyChanged("DataPoints"); }
        }
        /// <summary>
        /// Number of the next point, from 1; Delete renumbers the points 1..Count and lowers it by one.
        /// </summary>
        public int id = 1;
        private int item = -1;
        /// <summary>
        /// Selected row of the table; -1 when none is selected.
        /// </summary>
        public int Item
        {
            get { return item; }
            // Code that uses it as an index into DataPoints needs to check for -1 first.
            set { item = value; RaisePropertyChanged("Item"); }
        }
        #endregion

        private bool toClose = false;
        public bool ToClose
        {
            get { return toClose; }
            set
            {
                toClose = value;
                // Setting false stores the value silently, so listeners only ever see the close
                // request; setting true again raises the event again.
                if (toClose)
                {
                    RaisePropertyChanged("ToClose");
                }
            }
        }
    }
}

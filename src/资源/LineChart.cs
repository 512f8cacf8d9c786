/*
 * Draws a line chart directly in OnRender instead of through child elements. DataPoints,
 * XValuePath and YValuePath feed UpdateCachedPoints, which reads the two named properties from
 * each item by reflection and keeps the parsed values as Points; collection and item change events
 * keep that cache current and request a redraw. OnRender scales both axes to the cached data's
 * minimum and maximum inside a 20-pixel margin on each side, then draws the grid, axes with tick
 * labels and titles, and one polyline in item order. GenerateTicks places ticks on steps of 1, 2,
 * 5 or 10 times a power of ten.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using IXRALIN.Model;

namespace IXRALIN.资源
{
    /// <summary>
    /// Has no children and no layout logic of its own; ActualWidth and ActualHeight from layout set
    /// the plot area each time it renders.
    /// </summary>
    public class LineChart : FrameworkElement
    {
        /// <summary>
        /// Rebuilt in full on every data change and read only while rendering, so drawing never
        /// touches the source items.
        /// </summary>
        private List<Point> _cachedPoints = new List<Point>();

        public LineChart()
        {
            // Hit testing is off, so mouse input passes to whatever lies beneath the chart.
            IsHitTestVisible = false;
            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
        }

        // 依赖属性定义
        public static readonly DependencyProperty DataPointsProperty =
            DependencyProperty.Register(
                nameof(DataPoints),
                typeof(ObservableCollection<LineDataPoint>),
                typeof(LineChart),
                new PropertyMetadata(OnDataChanged));

        /// <summary>
        /// The path properties share OnDataChanged with DataPoints; their old and new values are
        /// strings, so the collection branches do nothing and only the cache is rebuilt.
        /// </summary>
        public static readonly DependencyProperty XValuePathProperty =
            DependencyProperty.Register(
                nameof(XValuePath),
                typeof(string),
                typeof(LineChart),
                new PropertyMetadata(OnDataChanged));

        public static readonly DependencyProperty YValuePathProperty =
            DependencyProperty.Register(
                nameof(YValuePath),
                typeof(string),
                typeof(LineChart),
                new PropertyMetadata(OnDataChanged));

        /// <summary>
        /// Titles affect drawing only, so changing one just invalidates the visual without
        /// rebuilding the cache.
        /// </summary>
        public static readonly DependencyProperty XAxisTitleProperty =
            DependencyProperty.Register(
                nameof(XAxisTitle),
                typeof(string),
                typeof(LineChart),
                new PropertyMetadata(OnRedrawNeeded));

        public static readonly DependencyProperty YAxisTitleProperty =
            DependencyProperty.Register(
                nameof(YAxisTitle),
                typeof(string),
                typeof(LineChart),
                new PropertyMetadata(OnRedrawNeeded));

        // 属性封装器
        public ObservableCollection<LineDataPoint> DataPoints
        {
            get => (ObservableCollection<LineDataPoint>)GetValue(DataPointsProperty);
            set => SetValue(DataPointsProperty, value);
        }

        public string XValuePath
        {
            get => (string)GetValue(XValuePathProperty);
            set => SetValue(XValuePathProperty, value);
        }

        public string YValuePath
        {
            get => (string)GetValue(YValuePathProperty);
            set => SetValue(YValuePathProperty, value);
        }

        public string XAxisTitle
        {
            get => (string)GetValue(XAxisTitleProperty);
            set => SetValue(XAxisTitleProperty, value);
        }

        public string YAxisTitle
        {
            get => (string)GetValue(YAxisTitleProperty);
            set => SetValue(YAxisTitleProperty, value);
        }

        /// <summary>
        /// Every add or remove rebuilds the whole cache and redraws, so a collection filled one Add
        /// at a time, as the main window does, is rebuilt once per point. A Reset, as raised by
        /// ObservableCollection.Clear, carries no OldItems, so no item handlers are removed on that
        /// path.
        /// </summary>
        private void OnDataPointsCollectionChanged(object? sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // 取消旧数据的事件订阅
            if (e.OldItems != null)
            {
                foreach (LineDataPoint item in e.OldItems)
                {
                    item.PropertyChanged -= OnDataPointPropertyChanged;
                }
            }

            // 订阅新数据的事件
            if (e.NewItems != null)
            {
                foreach (LineDataPoint item in e.NewItems)
                {
                    item.PropertyChanged += OnDataPointPropertyChanged;
                }
            }

            UpdateCachedPoints();
        }

        private void OnDataPointPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only changes named X or Y trigger a rebuild, whatever XValuePath and YValuePath are
            // set to.
            if (e.PropertyName == nameof(LineDataPoint.X) || e.PropertyName == nameof(LineDataPoint.Y))
            {
                UpdateCachedPoints();
            }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription, and the PropertyChanged subscriptions of the
        /// items, from the old collection to the new one and then rebuilds.
        /// </summary>
        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var lineChart = (LineChart)d;

            // 解除旧集合的事件订阅
            if (e.OldValue is ObservableCollection<LineDataPoint> oldCollection)
            {
                oldCollection.CollectionChanged -= lineChart.OnDataPointsCollectionChanged;
                foreach (LineDataPoint item in oldCollection)
                    item.PropertyChanged -= lineChart.OnDataPointPropertyChanged;
            }

            // 订阅新集合的事件
            if (e.NewValue is ObservableCollection<LineDataPoint> newCollection)
            {
                newCollection.CollectionChanged += lineChart.OnDataPointsCollectionChanged;
                foreach (LineDataPoint item in newCollection)
                    item.PropertyChanged += lineChart.OnDataPointPropertyChanged;
            }

            lineChart.UpdateCachedPoints();
        }

        private static void OnRedrawNeeded(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LineChart)d).InvalidateVisual();
        }

        private void UpdateCachedPoints()
        {
            _cachedPoints.Clear();
            // The cache is cleared before this check, so with no collection or an empty path it
            // stays empty; this return skips InvalidateVisual, so the empty cache is drawn only at
            // the next render.
            if (DataPoints is null || string.IsNullOrEmpty(XValuePath) || string.IsNullOrEmpty(YValuePath))
                return;


            // 遍历数据集合
            foreach (var item in DataPoints)
            {
                // A missing property yields null, and null or unparsable text fails TryParse, so
                // that item is skipped rather than drawn at zero; parsing uses the current
                // culture.
                object? xValue = GetPropertyValue(item, XValuePath);
                object? yValue = GetPropertyValue(item, YValuePath);

                // 转换为 double 类型
                if (double.TryParse(xValue?.ToString(), out double x) &&
                    double.TryParse(yValue?.ToString(), out double y))
                {
                    _cachedPoints.Add(new Point(x, y)); // 将数据点添加到缓存列表
                }
            }

            InvalidateVisual(); // 触发重绘
        }

        private object? GetPropertyValue(object obj, string propertyName)
        {
            if (obj == null || string.IsNullOrEmpty(propertyName))
                return null;

            // Looks up a public instance property on the runtime type; dotted paths are not split,
            // so "A.B" finds nothing.
            return obj.GetType().GetProperty(propertyName)?.GetValue(obj, null);
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // With fewer than two points no line can be drawn, so a 0 to 10 grid and axes are
            // shown instead.
            if (_cachedPoints.Count < 2)
            {
                DrawGrid(dc, 0, 10, 0, 10); // 加载时显示默认网格
                DrawAxes(dc, 0, 10, 0, 10); // 加载时显示默认坐标轴
                return;
            }

            // 数据驱动的范围计算
            double dataMinX = _cachedPoints.Min(p => p.X);
            double dataMaxX = _cachedPoints.Max(p => p.X);
            double dataMinY = _cachedPoints.Min(p => p.Y);
            double dataMaxY = _cachedPoints.Max(p => p.Y);
            // A flat range would divide by zero, so it is widened by 1 on each side.
            if (dataMaxX == dataMinX) { dataMinX -= 1; dataMaxX += 1; }
            // Example: all Y values equal to 5 give a Y range of 4 to 6.
            if (dataMaxY == dataMinY) { dataMinY -= 1; dataMaxY += 1; }

            DrawGrid(dc, dataMinX, dataMaxX, dataMinY, dataMaxY); // 绘制网格
            DrawAxes(dc, dataMinX, dataMaxX, dataMinY, dataMaxY); // 绘制坐标轴
            DrawLineSeries(dc, _cachedPoints, dataMinX, dataMaxX, dataMinY, dataMaxY); // 绘制折线
        }

        private void DrawGrid(DrawingContext dc, double minX, double maxX, double minY, double maxY)
        {
            double plotWidth = ActualWidth - 40; // 左右各20px的边距
            double plotHeight = ActualHeight - 40;
            var yTicks = GenerateTicks(minY, maxY);
            var xTicks = GenerateTicks(minX, maxX);

            Pen gridPen = new Pen(Brushes.LightGray, 1);
            foreach (double yVal in yTicks)
            {
                // Y is inverted: with a height of 240, plotHeight is 200, so minY lands at 220 and
                // maxY at 20.
                double yPos = plotHeight - ((yVal - minY) / (maxY - minY)) * plotHeight + 20; // 确保居中
                dc.DrawLine(gridPen, new Point(20, yPos), new Point(ActualWidth - 20, yPos));
            }

            foreach (double xVal in xTicks)
            {
                double xPos = ((xVal - minX) / (maxX - minX)) * plotWidth + 20; // 确保居中
                dc.DrawLine(gridPen, new Point(xPos, 20), new Point(xPos, ActualHeight - 20));
            }
        }

        private void DrawAxes(DrawingContext dc, double minX, double maxX, double minY, double maxY)
        {
            Pen axisPen = new Pen(Brushes.Black, 2);

            // X 轴
            dc.DrawLine(axisPen, new Point(20, ActualHeight - 20), new Point(ActualWidth - 20, ActualHeight - 20));

            // Y 轴
            dc.DrawLine(axisPen, new Point(20, 20), new Point(20, ActualHeight - 20));

            var xTicks = GenerateTicks(minX, maxX);
            var yTicks = GenerateTicks(minY, maxY);

            // X 轴刻度
            foreach (double xVal in xTicks)
            {
                double xPos = ((xVal - minX) / (maxX - minX)) * (ActualWidth - 40) + 20; // 确保居中
                // Labels use the default double formatting, are centred on the tick and are drawn
                // 10 pixels above the bottom edge.
                var text = new FormattedText(xVal.ToString(), System.Globalization.CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight, new Typeface("Arial"), 10, Brushes.Black);
                dc.DrawText(text, new Point(xPos - text.Width / 2, ActualHeight - 10));
                dc.DrawLine(axisPen, new Point(xPos, ActualHeight - 25), new Point(xPos, ActualHeight - 20));
            }

            // Y 轴刻度
            foreach (double yVal in yTicks)
            {
                double yPos = ActualHeight - 20 - ((yVal - minY) / (maxY - minY)) * (ActualHeight - 40); // 确保居中
                var text = new FormattedText(yVal.ToString(), System.Globalization.CultureInfo.InvariantCulture,
                    FlowDirection.RightToLeft, new Typeface("Arial"), 10, Brushes.Black);
                dc.DrawText(text, new Point(10, yPos - text.Height / 2));
                dc.DrawLine(axisPen, new Point(20, yPos), new Point(25, yPos));
            }

            // 轴标题
            var xTitle = new FormattedText(XAxisTitle ?? "", System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black);
            // The X title is placed at y = ActualHeight, so it is drawn just below the element's
            // own bounds.
            dc.DrawText(xTitle, new Point(ActualWidth / 2 - xTitle.Width / 2, ActualHeight));
            var yTitle = new FormattedText(YAxisTitle ?? "", System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.RightToLeft, new Typeface("Arial"), 12, Brushes.Black);
            // The Y title is rotated -90 degrees about (-38, ActualHeight / 2), which places it
            // left of the axis; Pop restores the untransformed context.
            dc.PushTransform(new RotateTransform(-90, -38, ActualHeight / 2));
            dc.DrawText(yTitle, new Point(0, ActualHeight / 2));
            dc.Pop();
        }

        private void DrawLineSeries(DrawingContext dc, List<Point> points,
            double minX, double maxX,
            double minY, double maxY)
        {
            if (points.Count < 2) return;

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();

            // 坐标转换
            pathFigure.StartPoint = TransformPoint(points[0], minX, maxX, minY, maxY, ActualWidth, ActualHeight);

            // Points are joined in collection order, not sorted by X, so data that moves back in X
            // draws back over itself.
            for (int i = 1; i < points.Count; i++)
            {
                Point pt = TransformPoint(points[i], minX, maxX, minY, maxY, ActualWidth, ActualHeight);
                pathFigure.Segments.Add(new LineSegment(pt, true));
            }

            pathGeometry.Figures.Add(pathFigure);
            // The null brush means the path is only stroked, never filled.
            dc.DrawGeometry(null, new Pen(new SolidColorBrush(Color.FromRgb(63, 133, 255)), 2), pathGeometry);
        }

        private Point TransformPoint(Point dataPoint, double minX, double maxX, double minY, double maxY,
            double width, double height)
        {
            double plotWidth = width - 40; // 左右各20px的边距
            double plotHeight = height - 40;
            // Example: a width of 440 gives plotWidth 400; with X from 0 to 10, scaleX is 40, so X
            // 5 maps to 5 * 40 + 20 = 220.
            double scaleX = plotWidth / (maxX - minX);
            double scaleY = plotHeight / (maxY - minY);
            double x = (dataPoint.X - minX) * scaleX + 20;
            double y = plotHeight - (dataPoint.Y - minY) * scaleY + 20;

            return new Point(x, y);
        }

        private List<double> GenerateTicks(double min, double max)
        {
            int desiredTickCount = 6; // 建议的刻度数量
            double range = max - min;
            // Example: min 0 and max 10 give a step of 1.667, which NiceNumber raises to 2; the
            // bounds align to 0 and 10, giving ticks 0, 2, 4, 6, 8 and 10.
            double stepSize = range / desiredTickCount;

            // 动态调整步长为“好数”
            double niceStep = NiceNumber(stepSize, false);

            // 强制边界对齐
            double adjustedMin = System.Math.Floor(min / niceStep) * niceStep;
            double adjustedMax = System.Math.Ceiling(max / niceStep) * niceStep;

            var ticks = new List<double>();
            for (double val = adjustedMin; val <= adjustedMax; val += niceStep)
            {
                // Aligned values outside the real range are dropped, so an outer tick appears only
                // when that bound is a multiple of the step.
                if (val >= min && val <= max)
                    ticks.Add(val);
            }

            return ticks;
        }

        private double NiceNumber(double range, bool round)
        {
            // range must be positive, since Log10 of zero is negative infinity; OnRender widens
            // flat ranges, so its calls pass a positive span for finite data.
            double exponent = System.Math.Floor(System.Math.Log10(range));
            double fraction = range / System.Math.Pow(10, exponent);
            double niceFraction;

            if (round)
            {
                if (fraction < 1.5) niceFraction = 1;
                else if (fraction < 3) niceFraction = 2;
                else if (fraction < 7) niceFraction = 5;
                else niceFraction = 10;
            }
            else
            {
                // GenerateTicks uses this branch, which rounds the fraction up: 237.5 gives
                // exponent 2, fraction 2.375 and nice fraction 5, returning 500.
                if (fraction <= 1) niceFraction = 1;
                else if (fraction <= 2) niceFraction = 2;
                else if (fraction <= 5) niceFraction = 5;
                else niceFraction = 10;
            }

            return niceFraction * System.Math.Pow(10, exponent);
        }
    }
}

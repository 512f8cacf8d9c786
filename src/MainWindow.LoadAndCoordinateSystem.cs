/*
 * Sets up the main window's polar display and its serial-port handling. Once the window handle
 * exists, the window hooks its message loop and registers for USB device notifications, so
 * plugging or unplugging a device refreshes the port list. On load it sets default scan settings,
 * fills the port list, wires the idle-logout timer and draws the polar grid on the canvas. The
 * grid drawing first adds a large, fixed set of children to canvas and then the two gray shaded
 * regions. Connection later replaces the blue and green region paths among those children after
 * reading ranging data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs once the Win32 handle exists, which is the earliest point a hook can be attached.
        /// After that, HwndHandler sees each window message, and the USB registration is given the
        /// same handle it listens on.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            //用于在USB插入和拔出时重新将串口列表刷新
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // FromHwnd returns null when no HwndSource owns the handle; then neither the hook nor
            // the registration is set up, and the port list is filled only on load.
            if (source != null)
            {
                source.AddHook(HwndHandler);
                IXRALIN.ViewModel.Common.UsbNotification.RegisterUsbDeviceNotification(source.Handle);
            }
        }

        /// <summary>
        /// 保护区域
        /// </summary>
        private void ShieldingArea()
        {

            try
            {
                // Path markup strings are parsed through the Geometry type converter. The start
                // point (900−450√2, 900+450√2), about (263.6, 1536.4), lies at distance 900 from
                // (900,900) on the lower-left 45° ray. The end point, about (1542, 1531), lies
                // 45.5° from straight down on the lower-right side. The large-arc and clockwise
                // flags make the arc run the long way over the top, and Z closes it with the
                // chord.
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Geometry));
                GeometryGroup geometryGroup = new GeometryGroup();
                geometryGroup.Children.Add((Geometry)converter.ConvertFrom("M " + (900 - 450 * Math.Sqrt(2)) + "," + (900 + 450 * Math.Sqrt(2)) + " A" + 900 + "," + 900 + " 180 1 1 " + (900 + 900 * Math.Sin(45.5 * Math.PI / 180)) + "," + (900 + 900 * Math.Cos(45.5 * Math.PI / 180)) + " Z"));
                // This figure repeats the first one with radius AdjustableDistance in place of
                // 900. A GeometryGroup fills with the EvenOdd rule by default, so the area the two
                // figures share is left unfilled, leaving a band between the inner radius and 900.
                geometryGroup.Children.Add((Geometry)converter.ConvertFrom("M " + (900 - AdjustableDistance / 2 * Math.Sqrt(2)) + "," + (900 + AdjustableDistance / 2 * Math.Sqrt(2)) + " A" + AdjustableDistance + "," + AdjustableDistance + " 180 1 1 " + (900 + AdjustableDistance * Math.Sin(45.5 * Math.PI / 180)) + "," + (900 + AdjustableDistance * Math.Cos(45.5 * Math.PI / 180)) + " Z"));
                AreaDistancePath.Data = geometryGroup;
                // The triangle from center to the two chord ends is passed to GraphicSubtraction
                // together with the band, and the returned Path replaces AreaDistancePath. The
                // styling below is applied to that returned object, so it must come after this
                // call.
                AreaDistancePath = GraphicSubtraction(AreaDistancePath, new Path { Data = (Geometry)converter.ConvertFrom("M" + center.X + "," + center.Y + "L" + (900 - 450 * Math.Sqrt(2)) + "," + (900 + 450 * Math.Sqrt(2)) + " " + (900 + 900 * Math.Sin(45.5 * Math.PI / 180)) + "," + (900 + 900 * Math.Cos(45.5 * Math.PI / 180)) + " " + center.X + "," + center.Y + "Z") });
                // With hit testing off, mouse input on the shading reaches the elements beneath
                // it.
                AreaDistancePath.IsHitTestVisible = false;
                AreaDistancePath.StrokeThickness = _BorderThickness;
                AreaDistancePath.Stroke = Brushes.Gray;
                AreaDistancePath.Fill = Brushes.Gray;
                AreaDistancePath.Opacity = 0.5;
                canvas.Children.Add(AreaDistancePath);
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// 坐标系绘制
        /// </summary>
        private void CoordinateSystemDrawing()
        {
            try
            {
                // The background disc has diameter 1800 and sits at (0,0), so its center is
                // (900,900) and its radius is 900 canvas units; the drawing below uses center and
                // the literal 900 for that same point.
                System.Windows.Shapes.Ellipse ellipse = new System.Windows.Shapes.Ellipse() { Width = 2 * 900, Height = 2 * 900 };
                Canvas.SetLeft(ellipse, 0);
                Canvas.SetTop(ellipse, 0);

                ellipse.HorizontalAlignment = HorizontalAlignment.Left;
                ellipse.VerticalAlignment = VerticalAlignment.Top;

                ellipse.StrokeThickness = _BorderThickness;
                ellipse.Fill = Brushes.AliceBlue;
                canvas.Children.Add(ellipse);


                double distance = 0;

                int multip = 1;

                // Tick spacing follows the current zoom. At ScaleX 7 or less, multip is 5, so
                // ticks, labels and rings come every 25 units; above 7 they come every 5 units.
                if (mScaleTf.ScaleX <= 7)
                {
                    multip = 5;
                }
                else
                {
                    multip = 1;
                }

                // Runs from the center out to radius 900 inclusive: 37 steps when multip is 5 (i =
                // 0, 25, …, 900) and 181 steps when it is 1.
                for (int i = 0; i <= 900; i += 5 * multip)
                {
                    // Angle labels are placed every 50 units, skipping the center; 50 is a
                    // multiple of both step sizes, so both zooms get the same 18 sets. Each label
                    // sits on a ray 30°, 45° or 60° from the horizontal axis, and the text counts
                    // degrees from the left horizontal going up. The upper-left rays read 30° and
                    // 60°, upper-right 120° and 150°, lower-right 210°, 225° and 240°, and
                    // lower-left −30°, −45° and −60°; the upper 45° rays get no label.
                    if (i != 0 && i % 50 == 0)
                    {
                        TextBlock Polar0 = new TextBlock() { Text = 240 + "°" };
                        Canvas.SetLeft(Polar0, 900 + i * Math.Cos(60 * Math.PI / 180));
                        Canvas.SetTop(Polar0, 900 + i * Math.Sin(60 * Math.PI / 180));
                        TextBlock Polar1 = new TextBlock() { Text = -30 + "°" };
                        Canvas.SetLeft(Polar1, 900 - i * Math.Cos(30 * Math.PI / 180));
                        Canvas.SetTop(Polar1, 900 + i * Math.Sin(30 * Math.PI / 180));
                        TextBlock Polar2 = new TextBlock() { Text = -60 + "°" };
                        Canvas.SetLeft(Polar2, 900 - i * Math.Cos(60 * Math.PI / 180));
                        Canvas.SetTop(Polar2, 900 + i * Math.Sin(60 * Math.PI / 180));
                        TextBlock Polar3 = new TextBlock() { Text = -45 + "°" };
                        Canvas.SetLeft(Polar3, 900 - i * Math.Cos(45 * Math.PI / 180));
                        Canvas.SetTop(Polar3, 900 + i * Math.Sin(45 * Math.PI / 180));
                        TextBlock Polar4 = new TextBlock() { Text = 225 + "°" };
                        Canvas.SetLeft(Polar4, 900 + i * Math.Cos(45 * Math.PI / 180));
                        Canvas.SetTop(Polar4, 900 + i * Math.Sin(45 * Math.PI / 180));
                        TextBlock Polar5 = new TextBlock() { Text = 210 + "°" };
                        Canvas.SetLeft(Polar5, 900 + i * Math.Cos(30 * Math.PI / 180));
                        Canvas.SetTop(Polar5, 900 + i * Math.Sin(30 * Math.PI / 180));
                        TextBlock Polar6 = new TextBlock() { Text = 30 + "°" };
                        Canvas.SetLeft(Polar6, 900 - i * Math.Cos(30 * Math.PI / 180));
                        Canvas.SetTop(Polar6, 900 - i * Math.Sin(30 * Math.PI / 180));
                        TextBlock Polar7 = new TextBlock() { Text = 60 + "°" };
                        Canvas.SetLeft(Polar7, 900 - i * Math.Cos(60 * Math.PI / 180));
                        Canvas.SetTop(Polar7, 900 - i * Math.Sin(60 * Math.PI / 180));
                        TextBlock Polar8 = new TextBlock() { Text = 120 + "°" };
                        Canvas.SetLeft(Polar8, 900 + i * Math.Cos(60 * Math.PI / 180));
                        Canvas.SetTop(Polar8, 900 - i * Math.Sin(60 * Math.PI / 180));
                        TextBlock Polar9 = new TextBlock() { Text = 150 + "°" };
                        Canvas.SetLeft(Polar9, 900 + i * Math.Cos(30 * Math.PI / 180));
                        Canvas.SetTop(Polar9, 900 - i * Math.Sin(30 * Math.PI / 180));


                        // Font size is 120·_BorderThickness, so a thickness of 0.1 would give 12.
                        Polar6.FontSize = 12 * _BorderThickness * 10;
                        Polar0.FontSize = 12 * _BorderThickness * 10;
                        Polar3.FontSize = 12 * _BorderThickness * 10;
                        Polar4.FontSize = 12 * _BorderThickness * 10;
                        Polar1.FontSize = 12 * _BorderThickness * 10;
                        Polar2.FontSize = 12 * _BorderThickness * 10;
                        Polar5.FontSize = 12 * _BorderThickness * 10;
                        Polar7.FontSize = 12 * _BorderThickness * 10;
                        Polar8.FontSize = 12 * _BorderThickness * 10;
                        Polar9.FontSize = 12 * _BorderThickness * 10;
                        Polar6.FontWeight = FontWeights.Light;
                        Polar0.FontWeight = FontWeights.Light;
                        Polar5.FontWeight = FontWeights.Light;
                        Polar1.FontWeight = FontWeights.Light;
                        Polar2.FontWeight = FontWeights.Light;
                        Polar3.FontWeight = FontWeights.Light;
                        Polar4.FontWeight = FontWeights.Light;
                        Polar7.FontWeight = FontWeights.Light;
                        Polar8.FontWeight = FontWeights.Light;
                        Polar9.FontWeight = FontWeights.Light;


                        canvas.Children.Add(Polar6);
                        canvas.Children.Add(Polar0);
                        canvas.Children.Add(Polar5);
                        canvas.Children.Add(Polar1);
                        canvas.Children.Add(Polar2);
                        canvas.Children.Add(Polar3);
                        canvas.Children.Add(Polar4);
                        canvas.Children.Add(Polar7);
                        canvas.Children.Add(Polar8);
                        canvas.Children.Add(Polar9);
                    }

                    // Each step adds four ticks with the same distance label: below and above
                    // center on the vertical axis as short horizontal dashes, and right and left
                    // on the horizontal axis as short vertical dashes. Each dash reaches
                    // 20·_BorderThickness either side of its axis and is ten times thicker than
                    // the grid lines. At i = 0 all four sit on the center.
                    TextBlock tblock = new TextBlock { Text = Round(distance, 1) + "m" };
                    Canvas.SetLeft(tblock, center.X);
                    Canvas.SetTop(tblock, center.Y + i);
                    Line line = new Line { StrokeThickness = _BorderThickness * 10, Stroke = System.Windows.Media.Brushes.Black, X1 = center.X - 2 * _BorderThickness * 10, X2 = center.X + 2 * _BorderThickness * 10, Y1 = center.Y + i, Y2 = center.Y + i };

                    TextBlock tblock1 = new TextBlock { Text = Round(distance, 1) + "m" };
                    Canvas.SetLeft(tblock1, center.X);
                    Canvas.SetTop(tblock1, center.Y - i);
                    Line line1 = new Line { StrokeThickness = _BorderThickness * 10, Stroke = System.Windows.Media.Brushes.Black, X1 = center.X - 2 * _BorderThickness * 10, X2 = center.X + 2 * _BorderThickness * 10, Y1 = center.Y - i, Y2 = center.Y - i };


                    TextBlock tblock2 = new TextBlock { Text = Round(distance, 1) + "m" };
                    Canvas.SetLeft(tblock2, center.X + i);
                    Canvas.SetTop(tblock2, center.Y);
                    Line line2 = new Line { StrokeThickness = _BorderThickness * 10, Stroke = System.Windows.Media.Brushes.Black, X1 = center.X + i, X2 = center.X + i, Y1 = center.Y - 2 * _BorderThickness * 10, Y2 = center.Y + 2 * _BorderThickness * 10 };
                    TextBlock tblock3 = new TextBlock { Text = Round(distance, 1) + "m" };
                    Canvas.SetLeft(tblock3, center.X - i);
                    Canvas.SetTop(tblock3, center.Y);
                    Line line3 = new Line { StrokeThickness = _BorderThickness * 10, Stroke = System.Windows.Media.Brushes.Black, X1 = center.X - i, X2 = center.X - i, Y1 = center.Y - 2 * _BorderThickness * 10, Y2 = center.Y + 2 * _BorderThickness * 10 };

                    // The labels above were made before this increment, so they advance 0.2 m per
                    // 5 units. With multip 5, i = 0 reads 0m, i = 25 reads 1m and i = 900 reads
                    // 36m; with multip 1 the labels step by 0.2 m to the same 36m.
                    distance += (0.2 * multip);
                    tblock.FontSize = 12 * _BorderThickness * 10;
                    tblock1.FontSize = 12 * _BorderThickness * 10;
                    tblock2.FontSize = 12 * _BorderThickness * 10;
                    tblock3.FontSize = 12 * _BorderThickness * 10;
                    tblock.FontWeight = FontWeights.Light;
                    tblock1.FontWeight = FontWeights.Light;
                    tblock2.FontWeight = FontWeights.Light;
                    tblock3.FontWeight = FontWeights.Light;
                    canvas.Children.Add(line);
                    canvas.Children.Add(line1);
                    canvas.Children.Add(line2);
                    canvas.Children.Add(line3);
                    canvas.Children.Add(tblock);
                    canvas.Children.Add(tblock1);
                    canvas.Children.Add(tblock2);
                    canvas.Children.Add(tblock3);
                }


                // Draws 36 lines at 5° (π/36) steps. Start and end angles always differ by π (i =
                // 9 gives 3π/4 and −π/4), so each i covers one direction and its opposite, with
                // radius center.X.
                for (int i = 0; i < 36; i++)
                {
                    double radius = center.X;
                    double startAngle = Math.PI * (36 - i) / 36;
                    Point pointStart = IXRALIN.Tool.Conversion.ConvertPolarToCartesian(radius, startAngle);

                    double endAngle = -Math.PI * i / 36;
                    Point pointEnd = IXRALIN.Tool.Conversion.ConvertPolarToCartesian(radius, endAngle);

                    Line line = new Line { StrokeThickness = _BorderThickness, Stroke = System.Windows.Media.Brushes.Black, X1 = pointStart.X, X2 = pointEnd.X, Y1 = pointStart.Y, Y2 = pointEnd.Y };
                    // Only i = 0 and i = 18 get the thicker stroke. The first test matches
                    // (36−18)/36 = 0.5, and the second uses integer division, which gives 1 only
                    // for i = 0 within 0…35; these are the start angles π and π/2.
                    if ((double)(36 - i) / 36 == 0.5 || (36 - i) / 36 == 1)
                    {
                        line.StrokeThickness = _BorderThickness * 10;
                    }
                    canvas.Children.Add(line);

                }

                // Each ring has diameter 1800−2i and is placed at (i, i), so it is centered on
                // (900,900) with radius 900−i and falls on the same radii as the ticks. The last
                // one, at i = 900, has zero size.
                for (int i = 0; i <= 900; i += 5 * multip)
                {
                    Ellipse ellipse2 = new Ellipse() { Stroke = System.Windows.Media.Brushes.Black, Width = 1800 - i * 2, Height = 1800 - i * 2, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, StrokeThickness = _BorderThickness };
                    canvas.Children.Add(ellipse2);
                    Canvas.SetLeft(ellipse2, i);
                    Canvas.SetTop(ellipse2, i);
                }
                #region 绘制盲区最大距离
                Path DistancePath = new Path();
                // This region lies below the chord. It uses the same two points as ShieldingArea,
                // joined by the short arc (large-arc 0, sweep 0, counter-clockwise) across the
                // bottom and closed by Z.
                System.Windows.Point pointLeft = new System.Windows.Point() { X = 900 - 450 * Math.Sqrt(2), Y = 900 + 450 * Math.Sqrt(2) };
                System.Windows.Point pointRight = new System.Windows.Point() { X = 900 + 900 * Math.Sin(45.5 * Math.PI / 180), Y = (900 + 900 * Math.Cos(45.5 * Math.PI / 180)) };
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Geometry));
                DistancePath.Data = (Geometry)converter.ConvertFrom("M " + pointLeft.X + "," + pointLeft.Y + " A" + 900 + "," + 900 + " 180 0 0 " + pointRight.X + "," + pointRight.Y + " Z");

                Point[] chordEnds = new Point[] { pointLeft, pointRight };
                // Merge combines this segment with what Draw_polygons builds from the two chord
                // ends, and the result replaces DistancePath before the styling is applied.
                DistancePath = Merge(DistancePath, Draw_polygons(chordEnds));
                DistancePath.IsHitTestVisible = false;
                DistancePath.Stroke = Brushes.Gray;
                DistancePath.StrokeThickness = _BorderThickness;
                DistancePath.Fill = Brushes.Gray;
                DistancePath.Opacity = 0.5;
                canvas.Children.Add(DistancePath);
                #endregion

                // Called last, so the outer shaded band is added after every grid element and
                // draws above them.
                ShieldingArea();
            }
            catch (Exception ex)
            { throw ex; }
        }
        private void Main_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                MainVM.MainLoaded.Execute(null);
                multiple.Text = 1.ToString(Model.Setting.CULTUREINFO);
                // Ports are read once here; afterwards HwndHandler refreshes the list when a
                // device arrives or is removed. With no ports the text is cleared, otherwise the
                // first name is preselected.
                string[] ports = SerialPort.GetPortNames();
                MainVM.InitialAngle = "45";
                MainVM.TerminationAngle = "180";
                MainVM.PointResolution = "0.5";
                PortNumber.ItemsSource = ports;
                ComboBox.SelectedIndex = 4;
                if (ports.Length == 0)
                    PortNumber.Text = "";
                else
                    PortNumber.Text = ports[0];

                // Only the handler and AutoReset are set here; this method does not start the
                // timer. AutoReset keeps it firing after each interval until Count stops it.
                logoutTimer.Elapsed += new System.Timers.ElapsedEventHandler(Count);
                logoutTimer.AutoReset = true;
                operation = ViewModel.Common.Operation.mobile;
                RadioButton4.IsChecked = true;
                MainVM.RadioButton1IsChecked = true;
                // The grid is drawn after the defaults are set. A failure anywhere in this handler
                // is logged through ReadAndWritetxt instead of leaving the Loaded handler.
                CoordinateSystemDrawing();
            }
            catch (Exception ex)
            {
                ViewModel.Common.ReadAndWritetxt.Instance.Debug(ex.ToString());
            }
        }
        public void Count(object sender, EventArgs e)
        {
            time++;
            // On the 300th tick the user is logged out as ExitLogin does (menu back to Login, admin
            // mode and panels off) and the timer stops, so no further ticks arrive. The tick length
            // is the timer's interval.
            if (time == 300)
            {
                // Elapsed of a System.Timers.Timer is raised on a thread-pool thread unless a
                // SynchronizingObject is set. So ExitLogin goes through Dispatcher.Invoke, which
                // blocks until it returns.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ExitLogin();
                }));
                logoutTimer.Stop();
            }
        }

        private void Move_Click(object sender, RoutedEventArgs e)
        {
            // Moves up one step toward enter without passing it; if up already equals or exceeds
            // enter, it stays where it is.
            arrayList.Clear();
            if (enter > up)
            {
                up++;
            }
            operation = IXRALIN.ViewModel.Common.Operation.mobile;
        }

        private IntPtr HwndHandler(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            // Only the arrival and remove-complete codes act; other wParam codes fall through.
            if (msg == ViewModel.Common.UsbNotification.WmDevicechange)  //插拔
            {
                switch (wparam.ToInt32())
                {
                    // The hook runs on the UI thread, so this Invoke runs the refresh immediately.
                    // The list is replaced, and the first port is preselected when any exist.
                    case ViewModel.Common.UsbNotification.DbtDevicearrival:
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            string[] ports = SerialPort.GetPortNames();
                            PortNumber.ItemsSource = ports;
                            if (ports != null && ports.Length != 0)
                            {
                                PortNumber.Text = ports[0];
                            }
                        }));
                        break;
                    case ViewModel.Common.UsbNotification.DbtDeviceremovecomplete:
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            string[] ports = SerialPort.GetPortNames();

                            PortNumber.ItemsSource = ports;
                            if (ports != null && ports.Length != 0)
                            {
                                PortNumber.Text = ports[0];
                            }
                        }));
                        // After a removal, the open/close button returns to its open caption
                        // through a dynamic resource reference, so the caption follows changes in
                        // the resource dictionaries. The port itself is not touched here.
                        ButtonOpenAndClose.SetResourceReference(ContentProperty, "OpenTheSerialPort");

                        break;
                }
            }
            // Leaving handled false and returning zero lets WPF and any other hooks still process
            // every message.
            handled = false;
            return IntPtr.Zero;

        }
        public bool Connection()
        {
            Point[] points = null;
            // Tries the read up to three times and stops at the first non-null result. If all
            // three return null, points stays null and is still passed on.
            for (int i = 0; i < 3; i++)
            {
                points = ReadRangingData();
                if (points != null)
                {
                    break;
                }
            }

            // Each of the two drawing calls turns the points into path markup. A null from either
            // ends the method with false before the canvas is touched, so the previous paths stay
            // on screen.
            string result = DrawPolygon(points);
            if (result == null)
            {
                return false;
            }

            string result2 = DrawPolygons3(points);
            if (result2 == null)
            { return false; }

            // Invoke runs this on the UI thread and waits, so Connection can be called from a
            // worker thread and returns true only after the canvas holds the new paths.
            this.Dispatcher.Invoke(new Action(() =>
            {
                canvas.Children.Remove(RealTimeRegionPath);
                RealTimeRegionPath = this.DrawPath(result2, Brushes.Blue);
                // The blue path is inserted at the fixed index 223 rather than appended, so it
                // draws beneath the children after that position, while the green path below is
                // appended on top. Insert needs the canvas to hold at least 223 children already.
                // CoordinateSystemDrawing supplies them: even at multip 5 it adds the disc, 296
                // tick lines and labels, and 180 angle labels.
                canvas.Children.Insert(223, RealTimeRegionPath);

                canvas.Children.Remove(AnomalyPath);

                AnomalyPath = this.DrawPath(result, Brushes.Green);
                canvas.Children.Add(AnomalyPath);
                // The zone indicators keep what the running status read in ReadRangingData set;
                // the monitoring loop turns them gray when it ends.
            }));
            return true;
        }
    }
}

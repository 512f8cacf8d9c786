/*
 * Reads zones and settings from the device into the main window, and lets the user build a zone
 * automatically from live scans. A zone read starts at ReadRegionAt, which fetches registers and
 * passes the bytes to DrawReadRegion. DrawReadRegion draws the zone on the canvas, pushes it onto
 * the Revocation undo list and, for some device types, starts the next zone's read, so the zones
 * load as one nested call chain. Settings come either over USB as a raw frame built in ReadSet, or
 * through ICommunication in ReadSetAnalyzeOfSerialPort. Both paths decode big-endian signed words
 * for SetDeserialization, with ReadOther added for newer firmware. Auto runs a background loop
 * that redraws live outlines and previews a zone shrunk to the nearest obstacle, committing it
 * only when the loop ends with AutoStopOrCancel set.
 */
using IXRALIN.Model;
using IXRALIN.Tool;
using IXRALIN.ViewModel;
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    { 
        /// <summary>
        /// Called only from ReadRegionAt with a fully read buffer. It draws that zone and may call
        /// ReadRegionAt again, so the nested calls return only after the whole chain has finished.
        /// </summary>
        private void DrawReadRegion(byte[] bytes, DrawRegion region,bool fixedAddresses) {
            if (region == DrawRegion.backstageReading)
            {
                // Reading the first zone clears both the undo and redo lists, so undo history
                // starts from what was just read rather than from earlier edits.
                Revocation.Clear();
                ReverseRevocation.Clear();
                System.Windows.Point[] points;
                // The outline points come back through the out parameter even when no figures are
                // produced. A null figure list pushes nothing to Revocation, but the outline is
                // still drawn.
                List<GraphicsAndOperations> figures = BytesToFigures(bytes, out points);
                if (figures != null)
                {
                    Revocation.Add(new FigureAndColor(region, figures));
                }
                string outline = Drawpolygons2(points);
                // FillColor is set to this zone's COLOR entry before DrawPath runs inside the
                // dispatcher call. backstageReading uses index 0, Region2 index 1, Region3 index 2
                // and BackgroundRegion index 3.
                FillColor = COLOR[0];
                // Invoke blocks until the UI thread has rebuilt the paths, so the next zone read
                // below starts only after this zone is on screen.
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    // The old paths are taken off the canvas before they are replaced. Otherwise a
                    // repeated read would leave stale copies in Children.
                    canvas.Children.Remove(RegionPath[(int)region]);
                    canvas.Children.Remove(OutOfAreaRegionPath[(int)region]);
                    RegionPath[(int)region] = DrawPath(outline);
                    // The part of the zone lying outside AreaDistancePath is computed from the raw
                    // outline. This must happen before RegionPath.Data is replaced by the
                    // intersection further down, because the Exclude of an already intersected
                    // shape would be empty.
                    OutOfAreaRegionPath[(int)region].Data = new CombinedGeometry(GeometryCombineMode.Exclude,
                                                                               RegionPath[(int)region].Data,
                                                                               AreaDistancePath.Data);
                    OutOfAreaRegionPath[(int)region].Fill = Brushes.SpringGreen;
                    OutOfAreaRegionPath[(int)region].Opacity = 0.5d;
                    // The out-of-area shape is added before RegionPath, so the in-range part is
                    // drawn on top of it.
                    canvas.Children.Add(OutOfAreaRegionPath[(int)region]);
                    // RegionPath keeps only the part of the zone inside AreaDistancePath.
                    RegionPath[(int)region].Data = new CombinedGeometry(GeometryCombineMode.Intersect,
                                                                      RegionPath[(int)region].Data,
                                                                      AreaDistancePath.Data);
                    canvas.Children.Add(RegionPath[(int)region]);
                }));
                // Each region's handler starts the read of the next region, so backstageReading,
                // Region2 and Region3 load in that order through ReadRegionAt and DrawReadRegion calling
                // each other. fixedAddresses picks a fixed address chain for every step and is passed
                // along.
                if (fixedAddresses)
                {
                    ReadRegionAt(60540, DrawRegion.Region2, fixedAddresses);
                }
                else if(Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV|| Model.Lidar.LidarType == ProductTypeEnum.BasicsMIMO)
                {
                    // Bank is used 1-based to index the per-bank address tables, so Bank 1 reads
                    // entry 0. A Bank of 0 would index −1 and throw.
                    ReadRegionAt(Region2RegisterAddress[Bank - 1], DrawRegion.Region2, fixedAddresses);
                }
                else if(Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new System.Version("7.0.0")) >= 0)
                {
                    ReadRegionAt(30000, DrawRegion.Region2, fixedAddresses);
                }
                else
                {
                    ReadRegionAt(12288, DrawRegion.Region2, fixedAddresses);
                }
                
            }
            else if (region == DrawRegion.Region2)
            {
                // Same drawing steps as for backstageReading, except that the undo and redo lists
                // are kept, so this zone is appended after the earlier zones.
                List<GraphicsAndOperations> figures = BytesToFigures(bytes, out var points);
                if (figures != null)
                {
                    Revocation.Add(new FigureAndColor(region, figures));
                }
                string outline = Drawpolygons2(points);
                FillColor = COLOR[1];
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    canvas.Children.Remove(RegionPath[(int)region]);
                    canvas.Children.Remove(OutOfAreaRegionPath[(int)region]);
                    RegionPath[(int)region] = DrawPath(outline);
                    OutOfAreaRegionPath[(int)region].Data = new CombinedGeometry(GeometryCombineMode.Exclude,
                                                                               RegionPath[(int)region].Data,
                                                                               AreaDistancePath.Data);
                    // Region2, Region3 and BackgroundRegion draw their out-of-range part in
                    // SteelBlue. Only backstageReading uses SpringGreen.
                    OutOfAreaRegionPath[(int)region].Fill = Brushes.SteelBlue;
                    OutOfAreaRegionPath[(int)region].Opacity= 0.5d;
                    canvas.Children.Add(OutOfAreaRegionPath[(int)region]);
                    RegionPath[(int)region].Data = new CombinedGeometry(GeometryCombineMode.Intersect,
                                                                      RegionPath[(int)region].Data,
                                                                      AreaDistancePath.Data);
                    canvas.Children.Add(RegionPath[(int)region]);
                }));
                // Only fixedAddresses or AGV/BasicsMIMO go on to Region3. For every other type the chain
                // ends here, and ReadOK, which is shown only for Region3 and BackgroundRegion,
                // does not appear.
                if (fixedAddresses)
                {
                    ReadRegionAt(61080, DrawRegion.Region3, fixedAddresses);
                }
                else if ((Model.Lidar.LidarType == ViewModel.Common.ProductTypeEnum.AGV || Model.Lidar.LidarType == ProductTypeEnum.BasicsMIMO))
                {
                    ReadRegionAt(Region3RegisterAddress[Bank - 1], DrawRegion.Region3, fixedAddresses);
                }
            }
            else if (region == DrawRegion.Region3)
            {
                // Region3 ends the chain, so it shows ReadOK after drawing.
                List<GraphicsAndOperations> figures = BytesToFigures(bytes, out var points);
                if (figures != null)
                {
                    Revocation.Add(new FigureAndColor(region, figures));
                }
                string outline = Drawpolygons2(points);
                FillColor = COLOR[2];
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    canvas.Children.Remove(RegionPath[(int)region]);
                    canvas.Children.Remove(OutOfAreaRegionPath[(int)region]);
                    RegionPath[(int)region] = DrawPath(outline);
                    OutOfAreaRegionPath[(int)region].Data = new CombinedGeometry(GeometryCombineMode.Exclude,
                                                                               RegionPath[(int)region].Data,
                                                                               AreaDistancePath.Data);
                    OutOfAreaRegionPath[(int)region].Fill = Brushes.SteelBlue;
                    OutOfAreaRegionPath[(int)region].Opacity = 0.5d;
                    canvas.Children.Add(OutOfAreaRegionPath[(int)region]);
                    RegionPath[(int)region].Data = new CombinedGeometry(GeometryCombineMode.Intersect,
                                                                      RegionPath[(int)region].Data,
                                                                      AreaDistancePath.Data);
                    canvas.Children.Add(RegionPath[(int)region]);
                }));
                // This runs inside the nested chain, so the message appears before the earlier
                // DrawReadRegion calls finish.
                资源.MessageBox.Success(FindResource("ReadOK"));
            }
            else if (region == DrawRegion.BackgroundRegion)
            {
                // BackgroundRegion is drawn like the others but starts no further read. It is the
                // other end point that reports ReadOK.
                List<GraphicsAndOperations> figures = BytesToFigures(bytes, out var points);
                if (figures != null)
                {
                    Revocation.Add(new FigureAndColor(region, figures));
                }
                string outline = Drawpolygons2(points);
                FillColor = COLOR[3];
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    canvas.Children.Remove(RegionPath[(int)region]);
                    canvas.Children.Remove(OutOfAreaRegionPath[(int)region]);
                    RegionPath[(int)region] = DrawPath(outline);
                    OutOfAreaRegionPath[(int)region].Data = new CombinedGeometry(GeometryCombineMode.Exclude,
                                                                               RegionPath[(int)region].Data,
                                                                               AreaDistancePath.Data);
                    OutOfAreaRegionPath[(int)region].Fill = Brushes.SteelBlue;
                    OutOfAreaRegionPath[(int)region].Opacity = 0.5d;
                    canvas.Children.Add(OutOfAreaRegionPath[(int)region]);
                    RegionPath[(int)region].Data = new CombinedGeometry(GeometryCombineMode.Intersect,
                                                                      RegionPath[(int)region].Data,
                                                                      AreaDistancePath.Data);
                    canvas.Children.Add(RegionPath[(int)region]);
                }));
                资源.MessageBox.Success(FindResource("ReadOK"));
            }
            // Every call in the chain re-enables Button2 and Button3 as it returns, including the
            // nested ones. A chain that stops early because a read failed never reaches
            // DrawReadRegion, so the buttons are not re-enabled by this path.
            Dispatcher.Invoke(new Action(() => {
                MainVM.Button2IsEnable = true;
                MainVM.Button3IsEnable = true;
            }));
        }
        /// <summary>
        /// Reads one zone of AzimuthResolution registers starting at startAddress. On success it
        /// draws the zone, with any chained reads, before returning the raw bytes.
        /// </summary>
        private byte[] ReadRegionAt(int startAddress, DrawRegion drawRegion,bool fixedAddresses)
        {
            // DoubleAzimuthResolution sizes the buffer. Array.Copy below throws if it is smaller
            // than twice the number of registers read.
            byte[] regionBytes = new byte[DoubleAzimuthResolution];

            int registersRead = 0;
            // The zone is read in blocks of at most 100 registers at consecutive addresses, two
            // bytes each. With AzimuthResolution 270 the reads are 100, 100 and 70 registers at startAddress,
            // startAddress+100 and startAddress+200, landing at byte offsets 0, 200 and 400. regionBytes must hold at least 2 ×
            // AzimuthResolution bytes.
            int ReadCount = AzimuthResolution - registersRead > 100 ? 100 : AzimuthResolution - registersRead;
            int ReadAddress = startAddress + registersRead;
            bool isRead = false;
            while (registersRead < AzimuthResolution)
            {
                isRead = false;
                // Each block gets up to three attempts. A null reply counts as a failure and is
                // retried at the same address with the same count.
                for (int i = 0; i < 3; i++)
                {
                    // The first argument 3 matches the one used by the other ICommunication.Read
                    // calls in this class. The returned bytes are copied as is, two per register.
                    byte[] data = ICommunication.Read(3, (ushort)ReadAddress, (ushort)ReadCount);
                    if (data != null)
                    {
                        Array.Copy(data, 0, regionBytes, registersRead * 2, ReadCount * 2);
                        registersRead += 100;
                        ReadAddress += ReadCount;
                        ReadCount = AzimuthResolution - registersRead > 100 ? 100 : AzimuthResolution - registersRead;
                        isRead = true;
                        break;
                    }
                }
                // A block that fails all three attempts abandons the remaining blocks, and isRead
                // stays false for the result check below.
                if (!isRead)
                {
                    break;
                }
            }
            // Only a complete read reaches DrawReadRegion, which may in turn start the next region's
            // read. A failure returns null and ends the chain there. With AzimuthResolution 0 the
            // loop never runs and the result is also null.
            if (isRead)
            {
                DrawReadRegion(regionBytes, drawRegion,fixedAddresses);
                return regionBytes;
            }

            return null;
            
        }
        /// <summary>
        /// 自动绘图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AutomaticPlottingClick(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the dialog closes. The dialog starts the automatic run by
            // calling Auto through the action delegate it was given.
            AutomaticDrawing automatic = new AutomaticDrawing();
            automatic.action = Auto;
            automatic.ShowDialog();
        }
        /// <summary>
        /// 自动绘图的子线程
        /// </summary>
        private void Auto(bool automaticDraw, int clearance)
        {
            MainVM.Button2IsEnable = false;
            MainVM.Button3IsEnable = false;
            new Thread(() => {
                // Clearing nearestDistances makes each run start from the first scan, rather than
                // from minima kept by a previous run.
                nearestDistances = null;
                // Setting AutoVisibility here both shows the indicator and arms the while
                // condition below. Setting it back to Collapsed from elsewhere stops the loop at
                // its next check.
                MainVM.AutoVisibility = Visibility.Visible;
                List<GraphicsAndOperations> graphicsList=null;
                // With no zone selected (TheCurrentlySelectedArea −1), this zero-filled array is
                // kept.
                double[] zoneDistances = new double[AzimuthResolution];
                if (TheCurrentlySelectedArea != -1)
                {
                    zoneDistances = GetDataDouble((DrawRegion)TheCurrentlySelectedArea);
                }
                for (int i = 0; i < AzimuthResolution; i++)
                {
                    // Stored zone values are multiplied by 40 and lowered by the margin before
                    // they cap the scan distances below. With no region selected the array stays
                    // all zero, so every entry becomes −clearance.
                    zoneDistances[i] = zoneDistances[i] * 40 - clearance;
                }
                // Runs until AutoVisibility is changed from outside this thread, or until a scan or
                // polygon is missing. An exception inside one pass is logged and the next scan is
                // tried.
                while (MainVM.AutoVisibility == Visibility.Visible)
                {
                    try
                    {
                        // A null result means no scan could be read, and this ends the run.
                        double[] distances = ReadMonitoringToPolarCoordinates(true);
                        // A missing scan or polygon ends the loop here, so the indicator and
                        // buttons are reset after the loop and the outline is kept or dropped as
                        // AutoStopOrCancel says (true unless Cancel was the last choice).
                        if (distances == null)
                        {
                            break;
                        }
                        // Sized by AzimuthResolution but filled by distances.Length, so the scan
                        // is expected to have one distance per beam.
                        Point[] scanPoints = new Point[AzimuthResolution];
                        for (int j = 0; j < distances.Length; j++)
                        {
                            // Distance is divided by 1000 and multiplied by 25 to get canvas
                            // units, so 2000 becomes 50. Beam j sits at 225 − StepSize·j degrees
                            // converted to radians, so beam 0 is at 225°, which is 1.25π.
                            scanPoints[j] = Conversion.ConvertPolarToCartesian((distances[j] / 1000) * 25, (Math.PI * ((225 - (StepSize * j)) / 180)));
                        }

                        string anomalyOutline = DrawPolygon(scanPoints);
                        if (anomalyOutline == null)
                        {
                            break;
                        }
                        string liveOutline = DrawPolygons3(scanPoints);
                        if (liveOutline == null)
                        {
                            break;
                        }
                        // The live outline (blue) and the anomaly outline (green) are replaced on
                        // the UI thread each pass. Invoke waits for this before the zone is
                        // computed.
                        Dispatcher.Invoke(new Action(() => {
                            canvas.Children.Remove(RealTimeRegionPath);
                            RealTimeRegionPath = DrawPath(liveOutline, Brushes.Blue);
                            // Insert at index 223 and 224 keeps these two paths at a set place in
                            // the canvas drawing order. Children must already hold at least 223
                            // elements, or Insert throws and the catch below logs it for every
                            // pass.
                            canvas.Children.Insert(223, RealTimeRegionPath);
                            canvas.Children.Remove(AnomalyPath);
                            AnomalyPath = DrawPath(anomalyOutline, Brushes.Green);
                            canvas.Children.Insert(224, AnomalyPath);
                        }));
                        // nearestDistances keeps, for each beam, the smallest distance seen since this
                        // run started, so a zone drawn over several scans shrinks to the nearest
                        // obstacle and never grows back. For example, scans of 2000 and then 1800
                        // at one beam keep 1800 even if a later scan reads 2500.
                        if (nearestDistances != null)
                        {
                            for (int i = 0; i < nearestDistances.Length; i++)
                            {

                                distances[i] = Math.Min(nearestDistances[i], distances[i]);
                            }
                        }
                        // ToArray stores a copy, so the clearance and zone changes made to
                        // distances below do not feed back into the kept minima.
                        nearestDistances = distances.ToArray();
                        // With automaticDraw false the result is also capped by the selected zone, which
                        // already had clearance taken off at the start. clearance is then subtracted once more
                        // for every beam. For example, with clearance 100, a scan minimum of 1800 and a
                        // zone cap of 1500 give 1500 − 100 = 1400.
                        for (int i = 0; i < AzimuthResolution; i++)
                        {
                            if (!automaticDraw)
                            {
                                distances[i] = Math.Min(distances[i], zoneDistances[i]);
                            }
                            distances[i] = distances[i] - clearance;
                            // Distances are floored at 0, so no radius is negative. For example, a
                            // scan value of 80 with clearance 100 gives −20, which becomes 0 and
                            // puts that beam's point at the origin.
                            distances[i] = Math.Max(distances[i], 0);
                        }
                        Point[] zonePoints = new Point[AzimuthResolution];
                        List<PolarCoordinates> polarCoordinates = new List<PolarCoordinates>();
                        GraphicsAndOperations graphicsAndOperations = new GraphicsAndOperations();
                        for (int i = 0; i < distances.Length; i++)
                        {
                            // Uses the same mm-to-canvas scaling and angle as the scan points
                            // above, so the preview zone lines up with the live outline.
                            double radius = (distances[i] / 1000) * 25;
                            polarCoordinates.Add(new PolarCoordinates(radius, (Math.PI * ((225 - (StepSize * i)) / 180))));
                            zonePoints[i] = Conversion.ConvertPolarToCartesian(radius, (Math.PI * ((225 - (StepSize * i)) / 180)));

                        }

                        // The preview is built as a single GraphicsAndOperations entry with
                        // Operation true, holding one polar point per beam.
                        graphicsAndOperations.Operation = true;
                        graphicsAndOperations.PolarCoordinatesList = polarCoordinates;
                        // graphicsList is replaced on each pass, so after the loop it holds the
                        // last preview drawn. It is set only while a zone is selected.
                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            if (TheCurrentlySelectedArea != -1)
                            {
                                graphicsList = new List<GraphicsAndOperations>();
                                graphicsList.Add(graphicsAndOperations);
                                List<FigureAndColor> figureAndColors = new List<FigureAndColor>();
                                figureAndColors.Add(new FigureAndColor((DrawRegion)TheCurrentlySelectedArea, graphicsList));
                                // DrawRevocation gets a one-entry list here. The preview is drawn
                                // without being added to Revocation, so undo is not affected
                                // during the run.
                                DrawRevocation(figureAndColors);
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and the loop goes on to the next scan. A failure that
                        // repeats every pass leaves the loop running until AutoVisibility is
                        // changed from outside.
                        ReadAndWritetxt.Instance.Debug(ex.ToString());
                    }
                }
                // These view-model changes are made from the background thread, not through the
                // dispatcher.
                MainVM.AutoVisibility = Visibility.Collapsed;
                MainVM.Button2IsEnable = true;
                MainVM.Button3IsEnable = true;
                // On stop, two entries are pushed for the selected region, first one with no
                // figures and then the last previewed outline, and the whole list is redrawn.
                // Otherwise only the earlier entries are redrawn, because the previews never
                // entered Revocation. If no pass reached the preview, or no region is selected,
                // graphicsList is still null and nothing is pushed.
                if (AutoStopOrCancel && graphicsList != null)
                {
                    // The empty entry is pushed just before the final outline. It is not checked
                    // here what DrawRevocation does with an entry that has no figures.
                    Revocation.Add(new FigureAndColor((DrawRegion)TheCurrentlySelectedArea, null));
                    Revocation.Add(new FigureAndColor((DrawRegion)TheCurrentlySelectedArea, graphicsList));
                    DrawRevocation(Revocation);
                    // Refreshes the undo and redo icons, since the two pushes above add to
                    // Revocation.
                    LightUndoRedoIcons();
                }
                else
                {
                    DrawRevocation(Revocation);
                }
            })
            { IsBackground = true }.Start();
        }
        /// <summary>
        /// 显示区域样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox1_Click(object sender, RoutedEventArgs e)
        {
            if (MainVM.CheckBox1)
            {
                RegionPath[(int)DrawRegion.backstageReading].Visibility = Visibility.Visible;
            }
            else
            {
                // The view-model flag is cleared before the path is hidden.
                MainVM.RadioButton1IsChecked = false;
                RegionPath[(int)DrawRegion.backstageReading].Visibility = Visibility.Collapsed;
            }
        }
        private void CheckBox2_Click(object sender, RoutedEventArgs e)
        {
            if (MainVM.CheckBox2)
            {
                RegionPath[(int)DrawRegion.Region2].Visibility = Visibility.Visible;
            }
            else
            {
                MainVM.RadioButton2IsChecked = false;
                RegionPath[(int)DrawRegion.Region2].Visibility = Visibility.Collapsed;
            }
        }

        private void RadioButton1_Click(object sender, RoutedEventArgs e)
        {
            // Selecting the radio button also checks CheckBox1 and shows the backstageReading
            // zone, keeping the radio choice and the checkbox in step.
            if (MainVM.RadioButton1IsChecked)
            {
                MainVM.CheckBox1 = true;
                RegionPath[(int)DrawRegion.backstageReading].Visibility = Visibility.Visible;
            }
        }

        private void RadioButton2_Click(object sender, RoutedEventArgs e)
        {
            // Same pairing as RadioButton1_Click, for Region2 and CheckBox2.
            if (MainVM.RadioButton2IsChecked)
            {
                MainVM.CheckBox2 = true;
                RegionPath[(int)DrawRegion.Region2].Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 全部清除绘图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            canvas.Children.Remove(RealTimeRegionPath);
            // Fresh empty paths replace the removed ones, so later Remove calls, including those
            // in the Auto loop, always get an object.
            RealTimeRegionPath = new Path();
            canvas.Children.Remove(AnomalyPath);
            AnomalyPath = new Path();
        }
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Redo_Click(object sender, RoutedEventArgs e)
        {
            // arrayList is cleared and up is moved one step toward enter before the redo list is
            // checked. Both happen even when there is nothing to redo.
            arrayList.Clear();
            if (enter > up)
            {
                up++;
            }
            if (ReverseRevocation.Count == 0)
            {
                return;
            }
            // The most recently undone entry moves back from the end of ReverseRevocation to the
            // end of Revocation, and the whole list is redrawn.
            Revocation.Add(ReverseRevocation[ReverseRevocation.Count - 1]);
            ReverseRevocation.RemoveAt(ReverseRevocation.Count - 1);
            DrawRevocation(Revocation);
            LightUndoRedoIcons();
        }
        /// <summary>
        /// 取消划线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelLine_click(object sender, RoutedEventArgs e)
        {
            // Removes the ruler path and resets arrayList and the up counter in the same way as
            // Redo_Click, then switches the canvas operation mode to CancelLine.
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            if (enter > up)
            {
                up++;
            }
            operation = Operation.CancelLine;
        }

        /// <summary>
        /// Sends a raw settings-read frame over USB and returns the whole reply as signed 16-bit
        /// values, or null when nothing comes back. ReadSetAnalyzeOfUSB calls it up to three times.
        /// </summary>
        private int[] ReadSet()
        {
            // The default count of 22 applies when no type or version check below matches.
            byte registerCount = 22;
            // Later checks overwrite earlier ones, so the last matching condition sets registerCount. For
            // example, AGV 5.2.11 gets 23 and then 24, FunctionalSafety 6.5.0 gets 24 and then
            // 25, and FunctionalSafety 7.0.0 goes on to 26. Keep this order when adding versions.
            // BasicsMIMO from 5.1.7 is written like AGV, register 22 included, so it reads 23.
            if ((Model.Lidar.LidarType==ProductTypeEnum.AGV || Model.Lidar.LidarType == ProductTypeEnum.BasicsMIMO)&& SoftwareVersion.CompareTo(new System.Version("5.1.7"))>=0)
        {
                registerCount = 23;
            }
            if(((Model.Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new System.Version("6.3.2")) >= 0)
                || (Model.Lidar.LidarType == ProductTypeEnum.Basics) && SoftwareVersion.CompareTo(new System.Version("3.9.11")) >= 0
                || (Model.Lidar.LidarType == ProductTypeEnum.AGV && SoftwareVersion.CompareTo(new System.Version("5.2.11")) >= 0)))
            {
                registerCount = 24;
            }
            if (Model.Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new System.Version("6.4.1")) >= 0)
            {
                registerCount = 25;
            }
            if (Model.Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new System.Version("7.0.0")) >= 0)
            {
                registerCount = 26;
            }
           // registerCount goes into byte 7 of the frame. CommunicationMCUID is byte 2.
           byte[] data = new byte[10] { 0xF4, 0x01, CommunicationMCUID, 0x03,61, 0x00, 0x00, registerCount, 0x00, 0x00 };
            // LS01_SF_V2 overrides bytes 4, 5 and 7 of the frame, replacing the address bytes and
            // the count chosen above.
            if (Model.Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                data[4] = 157;
                data[5] = 39;
                data[7] = 15;
                
            }
            // The frame is passed by ref to CRC.CRC16 before it is sent. The last two bytes start
            // as zero.
            CRC.CRC16(ref data);
           byte[] reply = HID.Instance.Send(data);
            if (reply == null)
            {
                return null;
            }
            int[] shorts = new int[reply.Length / 2];
            for (int i = 0; i < reply.Length; i += 2)
            {
                // Each pair of bytes is read high byte first and cast to short, so values at or
                // above 0x8000 become negative. For example, 0xFF 0xFE gives −2.
                shorts[i / 2] = (short)((reply[i] << 8) | reply[i + 1]);
            }
            return shorts;
        }

        /// <summary>
        /// Maps an OSSD list index 0–6 to its register value: 0, 2, 4, 7, 8, 9 and 10. For example,
        /// index 3 gives 7. Any other index also gives 0, the same as index 0.
        /// </summary>
        private int OSSDMappedToRegister(int index)
        {
            switch (index)
            {
                case 0:
                    return 0;
                case 1:
                    return 2;
                case 2:
                    return 4;
                case 3:
                    return 7;
                case 4:
                    return 8;
                case 5:
                    return 9;
                case 6:
                    return 10;
            }
            return 0;
        }


        /// <summary>
        /// The inverse of OSSDMappedToRegister: 7 gives back 3. Register values with no entry, such
        /// as 1, 3, 5 or 6, all fall back to 0, so a round trip through both methods does not
        /// always return the starting value.
        /// </summary>
        private int RegisterMappedToOSSD(int value)
        {
            switch (value)
            {
                case 0:
                    return 0;
                case 2:
                    return 1;
                case 4:
                    return 2;
                case 7:
                    return 3;
                case 8:
                    return 4;
                case 9:
                    return 5;
                case 10:
                    return 6;
            }
            return 0;
        }
        /// <summary>
        /// 读取参数
        /// </summary>
        private void ReadSetAnalyzeOfSerialPort()
        {
            byte[] reply = null;
            if (Model.Lidar.LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                // LS01_SF_V2 reads 20 registers from its own address. The other device types read
                // 25 registers from 0x3D00.
                reply = ICommunication.Read(3, 40231, 20);
            }
            else
            {
                // SetDeserialization reads up to ints[24] (FunctionalSafety 6.4.1 and later).
                reply = ICommunication.Read(3, 0x3D00, 25);
            }
            if (reply != null)
            {

                // Decoded with the same high-byte-first signed conversion as ReadSet. Unlike the
                // USB path, no leading words are dropped before SetDeserialization.
                int[] words = new int[reply.Length / 2];
                for (int i = 0; i < reply.Length; i += 2)
                {
                    words[i / 2] = (short)((reply[i] << 8) | reply[i + 1]);
                }
                SetDeserialization(words);
                // The same firmware thresholds gate ReadOther on both the serial and USB paths.
                // Keep the two conditions matching when a version is added.
                if ((Model.Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion >= new System.Version("6.2.30")) 
                    || ((Model.Lidar.LidarType ==ProductTypeEnum.Basics) && SoftwareVersion >= new System.Version("3.7.1")
                    || ((Model.Lidar.LidarType == ProductTypeEnum.AGV|| Model.Lidar.LidarType == ProductTypeEnum.BasicsMIMO) && SoftwareVersion >= new System.Version("5.1.7"))))
                {
                    // Up to three attempts. If all fail, the main settings stay applied and no
                    // warning is shown.
                    for (int i = 0; i < 3; i++)
                    {
                        if (ReadOther())
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Only a failed main read warns here. This path shows no success message.
                资源.MessageBox.Warning(FindResource("ReadFailure"));
            }

        }
        /// <summary>
        /// USB参数过长导致无法读取，提出来读
        /// </summary>
        private bool ReadSetAnalyzeOfUSB()
        {
            bool flag = false;
            Application.Current?.Dispatcher.Invoke(new Action(() => {
                int[] shorts = null;
                for (int i = 0; i < 3; i++)
                {
                    shorts = ReadSet();
                    if (shorts != null)
                    {
                        break;
                    }
                }
                if (shorts == null)
                {
                    return;
                }
                // The first three 16-bit words of the USB reply are dropped, and the rest lines up
                // with what SetDeserialization gets from the serial read.
                int[] words = new int[shorts.Length - 3];
                Array.Copy(shorts, 3, words, 0, words.Length);
                SetDeserialization(words);
                flag = true;
                // flag already became true after SetDeserialization. When this condition holds, it
                // is overwritten by ReadOther's result, so three failed ReadOther attempts make
                // the whole read report failure even though the main settings were applied.
                if ((Model.Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion >= new System.Version("6.2.30"))
                    || ((Model.Lidar.LidarType == ProductTypeEnum.Basics) && SoftwareVersion >= new System.Version("3.7.1")
                    || ((Model.Lidar.LidarType == ProductTypeEnum.AGV || Model.Lidar.LidarType == ProductTypeEnum.BasicsMIMO) && SoftwareVersion >= new System.Version("5.1.7"))))
                {
                    for (int i = 0; i < 3; i++)
                    {
                        flag = ReadOther();
                        if (flag)
                        {
                            break;
                        }
                    }
                }
            }));
            return flag;
        }
        /// <summary>
        /// 读取其余参数
        /// </summary>
        private bool ReadOther()
        {
            // Reads the extra settings block at 0x3F00. Three registers are enough for the bit
            // flags in word 2. FunctionalSafety from 6.2.36 reads seven, to also get the four
            // no-echo counters.
            byte registerCount = 3;
            if (Model.Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new System.Version("6.2.36")) >= 0)
            {
                registerCount = 7;
            }
            byte[] data = ICommunication.Read(0x03, 0x3F00, registerCount);
            if (data == null)
            {
                return false;
            }
            int[] shorts = new int[data.Length / 2];
            for (int i = 0; i < data.Length; i += 2)
            {
                shorts[i / 2] = (short)((data[i] << 8) | data[i + 1]);
            }
            // Bits 0–7 of word 2 are separate on/off flags, each masked to 0 or 1. Bits 14–15 form
            // ScanPatterns (0–3). For example, 0xC081 sets StainDetection to 1,
            // BlindZoneAssistedDetectionEnabled to 1 and ScanPatterns to 3.
            MainVM.StainDetection = shorts[2] & 0b0000_0001;
            MainVM.DistanceMeasurementComparison = (shorts[2] >> 1) & 0b0000_0001;
            MainVM.ComparisonOfLDDTemperatures = (shorts[2] >> 2) & 0b0000_0001;
            MainVM.LDDBiasComparison = (shorts[2] >> 3) & 0b0000_0001;
            MainVM.ComparisonOfAPDTemperatures = (shorts[2] >> 4) & 0b0000_0001;
            MainVM.APDBiasComparison = (shorts[2] >> 5) & 0b0000_0001;
            MainVM.CascadeInputComparison = (shorts[2] >> 6) & 0b0000_0001;
            MainVM.BlindZoneAssistedDetectionEnabled = (shorts[2] >> 7) & 0b0000_0001;
            // Word 2 was sign-extended when cast from short, so the shift fills with ones when bit
            // 15 is set. The mask with 0b11 still keeps only bits 14–15.
            MainVM.ScanPatterns = (shorts[2] >> 14) & 0b0000_0011;
            if (Model.Lidar.LidarType == ProductTypeEnum.FunctionalSafety && SoftwareVersion.CompareTo(new System.Version("6.2.36")) >= 0)
            {
                // The counters are shown as signed strings, so a register holding 0xFFFF appears
                // as "-1".
                MainVM.NoEchoTotalRatio = shorts[3].ToString();
                MainVM.MultiRegionContinuousNoEchopoints = shorts[4].ToString();
                MainVM.LeftRightEdgeContinuousNoEchoPoints = shorts[5].ToString();
                MainVM.ContinuousNochoPoints = shorts[6].ToString();
            }
            return true;
        }

        /// <summary>
        /// 读取配置还原
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadSet(object sender, RoutedEventArgs e)
        {
            // Index 0 of Type selects USB, which reports both success and failure here. Any other
            // index uses ICommunication, but only while it is open; a closed connection does
            // nothing and shows no message.
            if (Type.SelectedIndex == 0)
            {
                if (ReadSetAnalyzeOfUSB())
                {
                    资源.MessageBox.Success(FindResource("ReadOK"));
                }
                else
                {
                    资源.MessageBox.Warning(FindResource("ReadFailure"));
                }
            }
            else
            {
                if (ICommunication.IsOpen())
                {
                    ReadSetAnalyzeOfSerialPort();
                }       
            }
        }
        #region 输入限制
        /// <summary>
        /// 限制只能输入数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Rlimitnumber(object sender, TextCompositionEventArgs e)
        {
            // Every character of the text, which may be several at once (an IME commit), must be a
            // digit 0–9 or '-', and '-' is allowed at any position.
            e.Handled = !e.Text.All(ch => ch >= 48 && ch <= 57 || ch == '-');//数字
        }
        #endregion
    }
}

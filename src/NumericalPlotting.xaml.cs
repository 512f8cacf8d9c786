/*
 * Collects shape coordinates from the view model and passes them to the caller through the
 * DataDraw delegates as line, rectangle, circle or polygon events. Preview handlers and the
 * polygon's Add and Delete send events whose final flag is false, while the OK handlers send it as
 * true and then close the window. Every handler first calls Submit, which checks the same four
 * input controls for every shape. Closing the window by any route runs the close delegate.
 */
using IXRALIN.Model;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace IXRALIN
{
    /// <summary>
    /// Interaction logic for NumericalPlotting.xaml
    /// </summary>
    public partial class NumericalPlotting : Window
    {
        /// <summary>
        /// Created here and never replaced, so the handlers and the bindings share this one
        /// instance, including its polygon point list and id counter.
        /// </summary>
        private ViewModel.NumericalPlottingViewModel NumericalPlottingViewModel = new ViewModel.NumericalPlottingViewModel();

        public NumericalPlotting()
        {
            InitializeComponent();

            DataContext = NumericalPlottingViewModel;
            // Setting ToClose closes the window, and Closing then calls close.
            NumericalPlottingViewModel.PropertyChanged += (s, e) => { if (e.PropertyName == "ToClose") Close(); };
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            if (Submit())
            {
                double AQ = NumericalPlottingViewModel.LineATextQ;
                int AR = Convert.ToInt32(NumericalPlottingViewModel.LineATextR);
                double BQ = NumericalPlottingViewModel.LineBTextQ;
                int BR = Convert.ToInt32(NumericalPlottingViewModel.LineBTextR);
                DrawLineEvent line = new DrawLineEvent(AQ, AR, BQ, BR, true);
                dataDrawLine?.Invoke(this, line);
            }
            // Runs even when Submit fails, so OK always closes the window, sending a shape only if
            // validation passed.
            NumericalPlottingViewModel.ToClose = true;
        }

        /// <summary>
        /// Each delegate is invoked with null-propagation, so a shape the caller does not subscribe
        /// to is silently skipped.
        /// </summary>
        public DataDraw<DrawLineEvent> dataDrawLine;

        public DataDraw<DrawRectangleEvent> dataDrawRectangle;
        public DataDraw<DrawCricleEvent> dataDrawCricle;
        public DataDraw<DrawPolygonEvent> dataDrawPolygon;
        /// <summary>
        /// Called without a null check from Window_Closing, so the caller must set it before the
        /// window can close.
        /// </summary>
        public Close close;

        /// <summary>
        /// Returns false while any of the four controls is still null, and true only when none of
        /// them reports a binding validation error; the rectangle, circle and polygon handlers use
        /// this same check.
        /// </summary>
        private bool Submit()
        {
            if (UAQ == null || UAR == null || UBQ == null || UBR == null)
            {
                return false;
            }
            if (Validation.GetHasError(UAQ) == false)
            {
                if (Validation.GetHasError(UAR) == false)
                {
                    if (Validation.GetHasError(UBQ) == false)
                    {
                        if (Validation.GetHasError(UBR) == false)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void RectangleOkClick(object sender, RoutedEventArgs e)
        {
            if (Submit())
            {
                double AQ = NumericalPlottingViewModel.RectangleTextQ;
                int AR = Convert.ToInt32(NumericalPlottingViewModel.RectangleTextR);
                int width1 = Convert.ToInt32(NumericalPlottingViewModel.RectangleWidth1);
                int width2 = Convert.ToInt32(NumericalPlottingViewModel.RectangleWidth2);
                int height = Convert.ToInt32(NumericalPlottingViewModel.RectangleHeight);
                DrawRectangleEvent rectangle = new DrawRectangleEvent(AQ, AR, width1, width2, height, true);
                dataDrawRectangle?.Invoke(this, rectangle);
            }
            NumericalPlottingViewModel.ToClose = true;
        }

        private void CircleOkClick(object sender, RoutedEventArgs e)
        {
            if (Submit())
            {
                double AQ = NumericalPlottingViewModel.CricleQ;
                int AR = Convert.ToInt32(NumericalPlottingViewModel.CricleR);
                int radius = Convert.ToInt32(NumericalPlottingViewModel.R);
                DrawCricleEvent circle = new DrawCricleEvent(AQ, AR, radius, true);
                dataDrawCricle?.Invoke(this, circle);
            }
            NumericalPlottingViewModel.ToClose = true;
        }

        private void LinePreviewClick(object sender, RoutedEventArgs e)
        {
            if (Submit())
            {
                // A failure while converting values or in the caller's handler is discarded, so a
                // preview never interrupts editing.
                try
                {
                    double AQ = NumericalPlottingViewModel.LineATextQ;
                    int AR = Convert.ToInt32(NumericalPlottingViewModel.LineATextR);
                    double BQ = NumericalPlottingViewModel.LineBTextQ;
                    int BR = Convert.ToInt32(NumericalPlottingViewModel.LineBTextR);
                    DrawLineEvent line = new DrawLineEvent(AQ, AR, BQ, BR, false);
                    dataDrawLine?.Invoke(this, line);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Redraws the rectangle as a preview on each change; only RectangleOkClick sends it with
        /// the flag set to true.
        /// </summary>
        private void RectangleTextChanged(object sender, RoutedEventArgs e)
        {
            if (Submit())
            {
                double AQ = NumericalPlottingViewModel.RectangleTextQ;
                int AR = Convert.ToInt32(NumericalPlottingViewModel.RectangleTextR);
                int width1 = Convert.ToInt32(NumericalPlottingViewModel.RectangleWidth1);
                int width2 = Convert.ToInt32(NumericalPlottingViewModel.RectangleWidth2);
                int height = Convert.ToInt32(NumericalPlottingViewModel.RectangleHeight);

                DrawRectangleEvent rectangle = new DrawRectangleEvent(AQ, AR, width1, width2, height, false);
                dataDrawRectangle?.Invoke(this, rectangle);
            }
        }

        private void CircleTextChanged(object sender, RoutedEventArgs e)
        {
            if (Submit())
            {
                double AQ = NumericalPlottingViewModel.CricleQ;
                int AR = Convert.ToInt32(NumericalPlottingViewModel.CricleR);
                int radius = Convert.ToInt32(NumericalPlottingViewModel.R);

                DrawCricleEvent circle = new DrawCricleEvent(AQ, AR, radius, false);
                dataDrawCricle?.Invoke(this, circle);
            }
        }

        /// <summary>
        /// The ID takes id before the increment, so with id at 3 the point gets "3" and id becomes
        /// 4; the event carries a fresh ArrayList copy of the list, not the list itself.
        /// </summary>
        private void Add(object sender, RoutedEventArgs e)
        {
            if (Submit())
            {
                NumericalPlottingViewModel.DataPoints.Add(new DataPoint()
                {
                    ID = (NumericalPlottingViewModel.id++).ToString(),
                    Q = NumericalPlottingViewModel.PolygonQ,
                    R = NumericalPlottingViewModel.PolygonR
                });
                DrawPolygonEvent polygon = new DrawPolygonEvent(new ArrayList(NumericalPlottingViewModel.DataPoints), false);
                dataDrawPolygon?.Invoke(this, polygon);
            }
        }

        private void Delete(object sender, RoutedEventArgs e)
        {
            if (Submit())
            {
                if (NumericalPlottingViewModel.DataPoints.Count > 0)
                {
                    // Decrements the counter with each removal so that the next point added
                    // continues the renumbered sequence.
                    NumericalPlottingViewModel.id--;
                    // With no row selected (Item is -1), the first point is removed.
                    if (NumericalPlottingViewModel.Item == -1)
                    {
                        NumericalPlottingViewModel.Item = 0;
                    }
                    NumericalPlottingViewModel.DataPoints.RemoveAt(NumericalPlottingViewModel.Item);
                    // Renumbers from 1, so deleting the second of IDs 1, 2, 3 leaves 1, 2.
                    for (int i = 0; i < NumericalPlottingViewModel.DataPoints.Count; i++)
                    {
                        NumericalPlottingViewModel.DataPoints[i].ID = (i + 1).ToString();
                    }
                    DrawPolygonEvent polygon = new DrawPolygonEvent(new ArrayList(NumericalPlottingViewModel.DataPoints), false);
                    dataDrawPolygon?.Invoke(this, polygon);
                }
            }
        }

        private void PolygonClick(object sender, RoutedEventArgs e)
        {
            if (Submit())
            {
                // An empty point list sends no polygon, but the window still closes below.
                if (NumericalPlottingViewModel.DataPoints.Count != 0)
                {
                    DrawPolygonEvent polygon = new DrawPolygonEvent(new ArrayList(NumericalPlottingViewModel.DataPoints), true);
                    dataDrawPolygon?.Invoke(this, polygon);
                }
            }
            NumericalPlottingViewModel.ToClose = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, whether from an OK handler's ToClose or from the user closing
            // the window.
            close();
        }
    }
}

using System;
using System.Collections;

namespace IXRALIN.Model
{
    // The shapes NumericalPlotting hands to the main window. Angles (Q) are in degrees and
    // lengths (R, widths, height) in mm; IsConfirmed is true when the shape is confirmed and false for a
    // preview. The handlers change the values in place (mirror the angle, divide the lengths by
    // 40 to canvas units), so lengths are double: 1010 mm gives 25.25, not 25.

    public class DrawLineEvent : EventArgs
    {
        public DrawLineEvent(double lineAQ, double lineAR, double lineBQ, double lineBR, bool isConfirmed)
        {
            LineAQ = lineAQ;
            LineAR = lineAR;
            LineBQ = lineBQ;
            LineBR = lineBR;
            IsConfirmed = isConfirmed;
        }

        public double LineAQ { get; set; }

        public double LineAR { get; set; }

        public double LineBQ { get; set; }

        public double LineBR { get; set; }

        public bool IsConfirmed { get; set; }
    }

    /// <summary>
    /// Anchored at (RactangleQ, RactangleR); spans RactangleWidth1 to the left, RactangleWidth2 to
    /// the right and RactangleHeight upward.
    /// </summary>
    public class DrawRectangleEvent : EventArgs
    {
        public DrawRectangleEvent(double ractangleQ, double ractangleR, double ractangleWidth1, double ractangleWidth2, double ractangleHeight, bool isConfirmed)
        {
            RactangleQ = ractangleQ;
            RactangleR = ractangleR;
            RactangleWidth1 = ractangleWidth1;
            RactangleWidth2 = ractangleWidth2;
            RactangleHeight = ractangleHeight;
            IsConfirmed = isConfirmed;
        }

        public double RactangleQ { get; set; }

        public double RactangleR { get; set; }

        public double RactangleWidth1 { get; set; }

        public double RactangleWidth2 { get; set; }

        public double RactangleHeight { get; set; }

        public bool IsConfirmed { get; set; }
    }

    /// <summary>
    /// Centre at (CricleQ, CricleR), radius R.
    /// </summary>
    public class DrawCricleEvent : EventArgs
    {
        public DrawCricleEvent(double cricleQ, double cricleR, double r, bool isConfirmed)
        {
            CricleQ = cricleQ;
            CricleR = cricleR;
            R = r;
            IsConfirmed = isConfirmed;
        }

        public double CricleQ { get; set; }

        public double CricleR { get; set; }

        public double R { get; set; }

        public bool IsConfirmed { get; set; }
    }

    /// <summary>
    /// The corners as DataPoint items, in order.
    /// </summary>
    public class DrawPolygonEvent : EventArgs
    {
        public DrawPolygonEvent(ArrayList corners, bool isConfirmed)
        {
            Corners = corners;
            IsConfirmed = isConfirmed;
        }

        public ArrayList Corners { get; set; }

        public bool IsConfirmed { get; set; }
    }
}

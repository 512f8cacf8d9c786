using System;
using System.Windows;
using IXRALIN.ViewModel;

namespace IXRALIN.Tool
{
    /// <summary>
    /// 坐标转换 between the drawing canvas and polar coordinates. The canvas is 1800 × 1800 with the
    /// scanner at its centre (900, 900) and y growing downwards; the custom frame has its origin at
    /// the centre and y growing upwards. One unit is 40 mm. Angles are in radians, counter-clockwise
    /// from the +x axis, in [0, 2π), so the dead zone below the scanner lies between 225° and 315°.
    /// </summary>
    public static class Conversion
    {
        private const double CenterX = 900;
        private const double CenterY = 900;

        /// <summary>
        /// Canvas point to polar: (1000, 900) gives R 100, Q 0; (900, 1000) gives R 100, Q 3π/2.
        /// </summary>
        public static void Cartesian_Coordinates_To_Polar_Coordinates(Point point, out PolarCoordinates polarCoordinates)
        {
            ConvertToPolarCoordinates(new Point(point.X - CenterX, CenterY - point.Y), out polarCoordinates);
        }

        /// <summary>
        /// Custom-frame point to polar: (0, 100) gives R 100, Q π/2; (0, −100) gives Q 3π/2.
        /// </summary>
        public static void ConvertToPolarCoordinates(Point point, out PolarCoordinates polarCoordinates)
        {
            double q = Math.Atan2(point.Y, point.X);
            if (q < 0)
            {
                q += 2 * Math.PI;
            }
            polarCoordinates = new PolarCoordinates(Math.Sqrt(point.X * point.X + point.Y * point.Y), q);
        }

        /// <summary>
        /// Polar to canvas point, the inverse of Cartesian_Coordinates_To_Polar_Coordinates: R 100
        /// at Q π/2 gives (900, 800).
        /// </summary>
        public static Point ConvertPolarToCartesian(double r, double q)
        {
            return new Point(CenterX + r * Math.Cos(q), CenterY - r * Math.Sin(q));
        }
    }
}

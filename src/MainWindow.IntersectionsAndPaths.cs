/*
 * Computes where straight lines through the origin of the custom coordinate frame cross a circle,
 * a wedge-filtered circle or a segment, and builds WPF Path geometries and path-markup strings for
 * circles, lines, rectangles, fans and clipped regions. The three intersection methods share one
 * sweep: the angle runs from 0 to π in StepSize-degree steps, screen points are first moved into
 * the custom frame with ScreenToCustom, and every crossing found is stored through
 * Conversion.ConvertToPolarCoordinates. Most drawing helpers concatenate doubles into markup under
 * invariant culture and parse it with the Geometry TypeConverter, while Merge, GraphicSubtraction
 * and Truncation combine existing geometries with CombinedGeometry. Truncation uses several of
 * these helpers to cut a path down to a disc minus a fixed outer shape, and it also replaces the
 * two OutOfAreaRegionPath entries. Styling comes from the shared BorderColor, FillColor,
 * Transparency and _BorderThickness members.
 */
namespace IXRALIN
{
	using IXRALIN.Tool;
	using IXRALIN.ViewModel;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Threading;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Shapes;
	using Path = System.Windows.Shapes.Path;
	using Point = System.Windows.Point;


	/// <summary>
	/// MainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MainWindow : System.Windows.Window
	{
		#region 完全相交函数
		///<summary>
		///完全相交
		/// </summary>
		private List<PolarCoordinates> IntersectsRound(Point point, double R)
		{
			// Each swept line y = K·x meets the circle (x−a)² + (y−b)² = r² in up to two points.
			// Both roots come from one quadratic, so sweeping half a turn covers every direction
			// through the origin. If no line meets the circle, the list comes back empty.
			List<PolarCoordinates> crossings = new List<PolarCoordinates>();

			// The centre arrives in screen coordinates. All of the algebra below, and every point
			// handed to the polar conversion, uses the custom frame.
			point = ScreenToCustom(point);

			double a = point.X;
			double b = point.Y;
			double r = R;
			//从左往右  
			for (double angle = 0; angle <= Math.PI; angle += StepSize / 180 * Math.PI)
			{
				// These equality tests match only when the accumulated angle is exactly 0, π/2 or
				// π. Any other angle, including one very close to π/2, takes the tangent branch.
				// If the loop reaches π exactly, the x-axis pair is added a second time.
				if (angle == 0 || angle == Math.PI)
				{
					// On the x-axis y = 0, so (x−a)² = r² − b², and nothing is added when |b| > r.
					// Example: a = 3, b = 4, r = 5 gives x = 3 ± 3, i.e. 6 and 0.
					if (r * r >= b * b)
					{
						Point point1 = new Point(a + Math.Sqrt(r * r - b * b), 0);
						Point point2 = new Point(a - Math.Sqrt(r * r - b * b), 0);
						PolarCoordinates polarCoordinates;
						Conversion.ConvertToPolarCoordinates(point1, out polarCoordinates);
						crossings.Add(polarCoordinates);
						Conversion.ConvertToPolarCoordinates(point2, out polarCoordinates);
						crossings.Add(polarCoordinates);
					}
				}
				else if (angle == Math.PI / 2)
				{
					// On the y-axis x = 0, so y = b ± √(r² − a²). A tangent (r = |a|) adds the
					// same point twice.
					if (r * r >= a * a)
					{
						Point point1 = new Point(0, b + Math.Sqrt(r * r - a * a));
						Point point2 = new Point(0, b - Math.Sqrt(r * r - a * a));
						PolarCoordinates polarCoordinates;
						Conversion.ConvertToPolarCoordinates(point1, out polarCoordinates);
						crossings.Add(polarCoordinates);
						Conversion.ConvertToPolarCoordinates(point2, out polarCoordinates);
						crossings.Add(polarCoordinates);
					}
				}
				else
				{
					// Substituting y = K·x gives (1+K²)x² − (2a+2bK)x + (a²+b²−r²) = 0. The test
					// below skips the angle when this quadratic's discriminant is negative.
					double K = Math.Tan(angle);
					if (!(((2 * a + 2 * b * K) * (2 * a + 2 * b * K) - 4 * (1 + K * K) * (a * a + b * b - r * r)) < 0))
					{
						// Example: a = 3, b = 4, r = 5 and K = 1 give a discriminant of 196, so x
						// = 7 and x2 = 0, i.e. (7, 7) and (0, 0). A zero discriminant (tangent)
						// adds the same point twice.
						double x = (2 * a + 2 * K * b + Math.Sqrt((2 * a + 2 * b * K) * (2 * a + 2 * b * K) - 4 * (1 + K * K) * (a * a + b * b - r * r))) / (2 * (1 + K * K));
						double y = K * x;
						double x2 = (2 * a + 2 * K * b - Math.Sqrt((2 * a + 2 * b * K) * (2 * a + 2 * b * K) - 4 * (1 + K * K) * (a * a + b * b - r * r))) / (2 * (1 + K * K));
						double y2 = K * x2;
						Point point1 = new Point(x, y);
						Point point2 = new Point(x2, y2);
						Conversion.ConvertToPolarCoordinates(point1, out PolarCoordinates polarCoordinates);
						crossings.Add(polarCoordinates);
						Conversion.ConvertToPolarCoordinates(point2, out  polarCoordinates);
						crossings.Add(polarCoordinates);
					}
				}
			}
			// Entries follow the sweep order, larger root first within each direction, with no
			// sorting and no removal of duplicates.
			return crossings;
		}


		/// <summary>
		/// 完全相交
		/// </summary>
		/// <param name="point">圆心</param>
		/// <param name="R">半径</param>
		/// <param name="keepInside">是否切割</param>
		/// <returns></returns>
		private List<PolarCoordinates> IntersectsSector(Point point, double R, bool keepInside)
		{
			// The first three entries of sectorArrayList are the shared corner and the two edge
			// points of every side test, so the list needs at least three entries. They stay in
			// screen coordinates, which is why each candidate goes through CustomToScreen before
			// CrossProduct.
			Point sectorPointA = sectorArrayList[0];
			Point sectorPointB = sectorArrayList[1];
			Point sectorPointC = sectorArrayList[2];
			List<PolarCoordinates> crossings = new List<PolarCoordinates>();
			// The sweep and root formulas are the same as in IntersectsRound. The difference is
			// that each candidate must pass the wedge test before it is converted and added.
			point = ScreenToCustom(point);
			double a = point.X;
			double b = point.Y;
			double r = R;
			//从左往右  
			for (double angle = 0; angle <= Math.PI; angle += StepSize / 180 * Math.PI)
			{
				// Only the two side tests decide membership. No distance from sectorPointA is
				// compared, so the region acts as an unbounded wedge.
				if (angle == 0 || angle == Math.PI)
				{
					if (r * r >= b * b)
					{
						Point crossing1 = new Point(a + Math.Sqrt(r * r - b * b), 0);

						Point crossing2 = new Point(a - Math.Sqrt(r * r - b * b), 0);


						#region 判断两边
						// The sign of CrossProduct(sectorPointA, sectorPointB, sectorPointC) selects the branch, and the
						// inner-angle and outer-angle branches test opposite sign pairs to decide
						// whether a point is inside the sector.
						if (CrossProduct(sectorPointA, sectorPointB, sectorPointC) > 0)//内角
						{
							// With keepInside set, only candidates that pass the side test are kept;
							// without it, only those that fail are kept. Each candidate therefore
							// lands in exactly one of the two results.
							if (keepInside)//切割
							{
								// A candidate that gives exactly zero in either test fails the
								// strict comparison. A point on an edge line is therefore dropped
								// here and kept by the non-cutting branch.
								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) < 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) < 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#region 不切割
							else
							{
								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) < 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) < 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#endregion
						}
						else//外角
						{
							// Here both signs are the reverse of the inner-angle branch, and the
							// same zero rule applies: a zero result counts as outside.
							if (keepInside)//切割
							{
								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) > 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) > 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#region 不切割
							else
							{
								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) > 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) > 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#endregion
						}


						#endregion
					}
				}
				else if (angle == Math.PI / 2)
				{
					// These are the same y-axis roots as in IntersectsRound, followed by the same
					// filtering as in the x-axis case.
					if (r * r >= a * a)
					{
						Point crossing1 = new Point(0, b + Math.Sqrt(r * r - a * a));

						Point crossing2 = new Point(0, b - Math.Sqrt(r * r - a * a));

						#region 判断两边
						if (CrossProduct(sectorPointA, sectorPointB, sectorPointC) > 0)//内角
						{
							if (keepInside)//切割
							{
								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) < 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) < 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#region 不切割
							else
							{
								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) < 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) < 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#endregion
						}
						else//外角
						{
							if (keepInside)//切割
							{
								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) > 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) > 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#region 不切割
							else
							{
								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) > 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) > 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#endregion
						}
						#endregion
					}
				}
				else
				{
					double K = Math.Tan(angle);
					// This is the same quadratic and discriminant test as in IntersectsRound. Both
					// roots then pass through the identical filter.
					if (!(((2 * a + 2 * b * K) * (2 * a + 2 * b * K) - 4 * (1 + K * K) * (a * a + b * b - r * r)) < 0))
					{
						double x = (2 * a + 2 * K * b + Math.Sqrt((2 * a + 2 * b * K) * (2 * a + 2 * b * K) - 4 * (1 + K * K) * (a * a + b * b - r * r))) / (2 * (1 + K * K));
						double y = K * x;
						double x2 = (2 * a + 2 * K * b - Math.Sqrt((2 * a + 2 * b * K) * (2 * a + 2 * b * K) - 4 * (1 + K * K) * (a * a + b * b - r * r))) / (2 * (1 + K * K));
						double y2 = K * x2;
						Point crossing1 = new Point(x, y);
						Point crossing2 = new Point(x2, y2);
						#region 判断两边
						if (CrossProduct(sectorPointA, sectorPointB, sectorPointC) > 0)//内角
						{
							if (keepInside)//切割
							{
								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) < 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) < 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#region 不切割
							else
							{
								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) < 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) > 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) < 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#endregion
						}
						else//外角
						{
							if (keepInside)//切割
							{
								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) > 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) < 0 &&
									CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) > 0)
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#region 不切割
							else
							{
								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing1)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing1)) > 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing1, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}

								if (!(CrossProduct(sectorPointA, sectorPointB, CustomToScreen(crossing2)) < 0 && CrossProduct(sectorPointA, sectorPointC, CustomToScreen(crossing2)) > 0))
								{
									Conversion.ConvertToPolarCoordinates(crossing2, out PolarCoordinates polarCoordinates);
									crossings.Add(polarCoordinates);
								}
							}
							#endregion
						}


						#endregion
					}
				}
			}
			// Each angle contributes at most two entries, and none when its line misses the circle
			// or both candidates are filtered out.
			return crossings;
		}




		/// <summary>
		/// 完全相交
		/// </summary>
		/// <param name="point1">有方向直线的上方一点(射线)</param>
		/// <param name="point2">有方向直线的下方一点(射线)</param>
		/// <returns></returns>
		private List<PolarCoordinates> IntersectsLine(Point point1, Point point2)
		{
			// For each swept direction, the signs that point1 and point2 give against that
			// direction's line decide whether the segment between them crosses it. When it does,
			// the crossing point is added.
			List<PolarCoordinates> crossings = new List<PolarCoordinates>();

			point1 = ScreenToCustom(point1);
			point2 = ScreenToCustom(point2);
			// The line through the two points is written as y = K·x + B. Example: (0, 2) and (2,
			// 0) give K = −1 and B = (2·2 − 0·0)/2 = 2. With equal X values these double divisions
			// yield infinity or NaN rather than throwing, and the vertical branch below does not
			// use them.
			double K = (point2.Y - point1.Y) / (point2.X - point1.X);
			double B = (point1.Y * point2.X - point2.Y * point1.X) / (point2.X - point1.X);
			double R1, R2;
			for (double angle = 0; angle <= Math.PI; angle += StepSize / 180 * Math.PI)
			{
				if (angle == Math.PI / 2)
				{
					// At exactly π/2 the direction (0, 1) replaces (1, tan angle).
					R1 = CrossProduct(new Point(0, 0), new Point(0, 1), point1);
					R2 = CrossProduct(new Point(0, 0), new Point(0, 1), point2);
				}
				else
				{
					R1 = CrossProduct(new Point(0, 0), new Point(1, Math.Tan(angle)), point1);
					R2 = CrossProduct(new Point(0, 0), new Point(1, Math.Tan(angle)), point2);
				}

				// Both results being zero means both points lie on the current line. Both points
				// are added, and the method returns at once, keeping earlier crossings but
				// skipping the remaining angles.
				if (R1 == 0 && R2 == 0)//在直线上
				{
					Conversion.ConvertToPolarCoordinates(point1, out PolarCoordinates polarCoordinates);
					crossings.Add(polarCoordinates);
					Conversion.ConvertToPolarCoordinates(point2, out polarCoordinates);
					crossings.Add(polarCoordinates);
					return crossings;
				}
				// Opposite signs, or a zero for one point, mean the segment reaches the current
				// line, so the crossing is computed.
				if (R1 * R2 <= 0)
				{
					//半径与死区相交
					if (point2.X == point1.X)
					{
						// A vertical segment has a fixed X, so the crossing is (x1,
						// tan(angle)·x1).
						double X = point1.X;
						double Y = Math.Tan(angle) * X;
						Conversion.ConvertToPolarCoordinates(new Point(X, Y), out PolarCoordinates polarCoordinates);
						crossings.Add(polarCoordinates);
					}
					else
					{
						// This solves tan(angle)·X = K·X + B. With the example line and angle π/4:
						// X = 2 / (1 − (−1)) = 1 and Y = 1.
						double X = B / (Math.Tan(angle) - K);
						double Y = Math.Tan(angle) * X;
						Conversion.ConvertToPolarCoordinates(new Point(X, Y), out PolarCoordinates polarCoordinates);
						crossings.Add(polarCoordinates);
					}
				}
			}
			return crossings;
		}
		#endregion
		#region Commonality
		private Path Truncation(Path path)
		{
			// Invariant culture makes the doubles below print with '.' so that the markup parser
			// reads them and the decimal separator cannot collide with the ',' between
			// coordinates. The setting stays on the calling thread after return.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			// Both OutOfAreaRegionPath entries are taken off the canvas and replaced with new,
			// empty Paths. This method does not add those new Paths to the canvas.
			canvas.Children.Remove(OutOfAreaRegionPath[1]);
			canvas.Children.Remove(OutOfAreaRegionPath[0]);
			OutOfAreaRegionPath[0] = new Path();
			OutOfAreaRegionPath[1] = new Path();
			Path outercircle = new Path() { IsHitTestVisible = false, Stroke = BorderColor, StrokeThickness = _BorderThickness * 5, Fill = FillColor, Opacity = Transparency };
			TypeConverter geometryConverter = TypeDescriptor.GetConverter(typeof(Geometry));
			Point firstpoint = new Point() { X = 900 - 450 * Math.Sqrt(2), Y = 900 + 450 * Math.Sqrt(2) };
			// The end point lies at distance R from (900, 900) along the fixed angle. The arc uses
			// radius R, large-arc 0 and sweep 0, and Z closes it back to firstpoint.
			Point lastpoint = new Point() { X = 900 + R * Math.Sin(0.7941248096574199), Y = 900 + R * Math.Cos(0.7941248096574199) };
			outercircle.Data = (Geometry)geometryConverter.ConvertFrom("M " + firstpoint.X + "," + firstpoint.Y + " A" + R + "," + R + " 180 0 0 " + lastpoint.X + "," + lastpoint.Y + " Z");
			// This adds the triangle formed by the two arc ends and center. Draw_polygons is given
			// a two-point array, so its loop triangle and closing triangle coincide.
			outercircle = Merge(outercircle, Draw_polygons(new Point[] { firstpoint, lastpoint }));
			// The disc is centred on center, with a radius equal to the distance from center to
			// (900, 900 + AdjustableDistance).
			Path disc = DrawCircle(center, new Point(900, AdjustableDistance + 900));
			Path square = Draw_a_rectangle(new Point(-1800, -1800), new Point(3600,
				3600));
			// Xor of the disc with the large square leaves the square minus the disc whenever the
			// disc lies inside the square, i.e. everything outside the disc.
			CombinedGeometry combinedGeometry1 = new CombinedGeometry(GeometryCombineMode.Xor,
				disc.Data, square.Data);
			CombinedGeometry combinedGeometry2 = new CombinedGeometry(GeometryCombineMode.Union,
				outercircle.Data, combinedGeometry1);
			// Excluding the union keeps the part of the input that lies inside the disc and
			// outside outercircle. The input Path is not modified; a new styled Path wraps the
			// result.
			return new Path() { Data = new CombinedGeometry(GeometryCombineMode.Exclude, path.Data, combinedGeometry2), IsHitTestVisible = false, Stroke = BorderColor, StrokeThickness = _BorderThickness * 5, Fill = FillColor, Opacity = Transparency };
		}
		/// <summary>
		/// 两个图形拼接
		/// </summary>
		/// <param name="path1"></param>
		/// <param name="path2"></param>
		/// <returns></returns>
		private Path Merge(Path path1, Path path2)
		{
			// The stroke thickness here is _BorderThickness without the factor of 5 used by the
			// markup builders.
			Path path = new Path() { IsHitTestVisible = false, Stroke = BorderColor, StrokeThickness = _BorderThickness, Fill = FillColor, Opacity = Transparency };
			path.Data = new CombinedGeometry(GeometryCombineMode.Union, path1.Data, path2.Data);
			return path;
		}
		/// <summary>
		/// 图形减法
		/// </summary>
		/// <param name="path1"></param>
		/// <param name="path2"></param>
		/// <returns></returns>
		private Path GraphicSubtraction(Path path1, Path path2)
		{
			// Exclude keeps what lies in path1 and not in path2, so the argument order matters
			// here, unlike in Merge.
			Path path = new Path() { IsHitTestVisible = false, Stroke = BorderColor, StrokeThickness = _BorderThickness, Fill = FillColor, Opacity = Transparency };
			path.Data = new CombinedGeometry(GeometryCombineMode.Exclude, path1.Data, path2.Data);
			return path;
		}
		/// <summary>
		/// 绘制圆
		/// </summary>
		/// <returns></returns>
		private Path DataDrawCircle(Point firstpoint, double r)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			Path path = new Path() { IsHitTestVisible = false, Stroke = BorderColor, StrokeThickness = _BorderThickness * 5, Fill = FillColor, Opacity = Transparency };
			TypeConverter geometryConverter = TypeDescriptor.GetConverter(typeof(Geometry));
			// The path starts at the rightmost point (x + r, y) and arcs, with the large-arc and
			// sweep flags set, to a point 0.0001 above it. An arc whose end equals its start draws
			// nothing, so this tiny offset gives an almost full circle, and Z closes the gap.
			path.Data = (Geometry)geometryConverter.ConvertFrom("M " + (firstpoint.X + r) + "," + firstpoint.Y + " A" + r + "," + r + " 0 1 1 " + (firstpoint.X + r) + "," + (firstpoint.Y - 0.0001) + " Z");
			return path;
		}
		/// <summary>
		/// 绘制圆
		/// </summary>
		/// <returns></returns>
		private Path DrawCircle(Point firstpoint, Point lastpoint)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			// The radius is the Euclidean distance between the two points, and the circle is
			// centred on firstpoint. Example: (0, 0) and (3, 4) give r = 5 and the markup M 5,0
			// A5,5 0 1 1 5,-0.0001 Z.
			double r = Math.Sqrt(Math.Pow(Math.Abs(firstpoint.X - lastpoint.X), 2) + Math.Pow(Math.Abs(firstpoint.Y - lastpoint.Y), 2));
			Path path = new Path() { IsHitTestVisible = false, Stroke = BorderColor, StrokeThickness = _BorderThickness * 5, Fill = FillColor, Opacity = Transparency };
			TypeConverter geometryConverter = TypeDescriptor.GetConverter(typeof(Geometry));
			path.Data = (Geometry)geometryConverter.ConvertFrom("M " + (firstpoint.X + r) + "," + firstpoint.Y + " A" + r + "," + r + " 0 1 1 " + (firstpoint.X + r) + "," + (firstpoint.Y - 0.0001) + " Z");
			return path;
		}
		/// <summary>
		/// 绘制直线
		/// </summary>
		/// <returns></returns>
		private Path DrawLine(Point firstpoint, Point lastpoint)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			// No Fill is set, so only the stroke shows. Z traces the segment back to its start.
			Path path = new Path() { IsHitTestVisible = false, Stroke = BorderColor, StrokeThickness = _BorderThickness * 5 };
			TypeConverter geometryConverter = TypeDescriptor.GetConverter(typeof(Geometry));
			path.Data = (Geometry)geometryConverter.ConvertFrom("M " + firstpoint.X + "," + firstpoint.Y + " L" + lastpoint.X + "," + lastpoint.Y + " Z");
			return path;
		}
		/// <summary>
		/// 画一个矩形
		/// </summary>
		/// <param name="firstpoint"></param>
		/// <param name="lastpoint"></param>
		/// <returns></returns>
		private Path Draw_a_rectangle(Point firstpoint, Point lastpoint)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			Path path = new Path() { IsHitTestVisible = false, Stroke = BorderColor, StrokeThickness = _BorderThickness * 5, Fill = FillColor, Opacity = Transparency };
			TypeConverter geometryConverter = TypeDescriptor.GetConverter(typeof(Geometry));
			// Both arguments are opposite corners, not a corner and a size. The outline visits
			// first, (first.X, last.Y), last and (last.X, first.Y). Truncation's call with (−1800,
			// −1800) and (3600, 3600) therefore gives a square 5400 wide.
			path.Data = (Geometry)geometryConverter.ConvertFrom("M " + firstpoint.X + "," + firstpoint.Y + " L " + firstpoint.X + "," + lastpoint.Y + " L" + lastpoint.X + "," + lastpoint.Y + " L" + lastpoint.X + "," + firstpoint.Y + "Z");
			return path;
		}
		/// <summary>
		/// 绘制扇形
		/// </summary>
		/// <returns></returns>
		private Path Draw_polygons(Point[] points)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			// path.Data starts unset, so the first union combines the first triangle with that
			// unset value.
			Path path = new Path();
			try
			{
				// Each consecutive pair of points forms a triangle with center, and the triangles
				// are united one after another.
				for (int i = 0; i < points.Length - 1; i++)
				{
					Path triangle = new Path();
					TypeConverter geometryConverter1 = TypeDescriptor.GetConverter(typeof(Geometry));
					triangle.Data = (Geometry)geometryConverter1.ConvertFrom("M" + points[i].X + "," + points[i].Y + "L" + points[i + 1].X + "," + points[i + 1].Y + "L " + center.X + "," + center.Y + " Z");
					path.Data = new CombinedGeometry(GeometryCombineMode.Union, triangle.Data, path.Data);
				}
				// The closing triangle joins the last point back to the first. An empty array
				// makes points[0] throw here, and, like any exception in this block, it is
				// swallowed. In that case the Path is returned without the style settings below.
				Path closingTriangle = new Path();
				TypeConverter geometryConverter = TypeDescriptor.GetConverter(typeof(Geometry));
				closingTriangle.Data = (Geometry)geometryConverter.ConvertFrom("M" + points[0].X + "," + points[0].Y + "L" + points[points.Length - 1].X + "," + points[points.Length - 1].Y + "L " + center.X + "," + center.Y + " Z");
				path.Data = new CombinedGeometry(GeometryCombineMode.Union, closingTriangle.Data, path.Data);

				path.IsHitTestVisible = false;
				path.Stroke = BorderColor;
				path.StrokeThickness = _BorderThickness * 5;
				path.Fill = FillColor;
				path.Opacity = Transparency;
			}
			catch (Exception)
			{
			}
			return path;
		}
		/// <summary>
		/// 死区的外扇形，用于绘制可视化界面死区
		/// </summary>
		/// <returns></returns>
		private string Drawpolygons2(Point[] points)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			if (points == null)
			{
				return null;
			}
			// The fan outline starts at center, runs through the points in order and closes back
			// to center. An empty array yields only the move and Z, and null yields null.
			string markup = "M" + center.X + "," + center.Y;
			for (int i = 0; i < points.Length; i++)
			{
				markup = markup + "L" + points[i].X + "," + points[i].Y;
			}
			markup += "Z";
			return markup;
		}
		/// <summary>
		/// 分区地图，中心简化过
		/// </summary>
		private string DrawPolygons3(Point[] points)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			if (points == null)
			{
				return null;
			}
			string markup = "M" + center.X + "," + center.Y;
			for (int i = 0; i < points.Length; i++)
			{
				Conversion.Cartesian_Coordinates_To_Polar_Coordinates(points[i], out PolarCoordinates polarCoordinates);
				// A point whose polar radius is not below R is replaced by center. The outline
				// therefore falls back to the middle at that point instead of reaching outward.
				if (polarCoordinates.R < R)
				{
					markup = markup + "L" + points[i].X + "," + points[i].Y;
				}
				else
				{
					markup = markup + "L" + center.X + "," + center.Y;
				}
			}
			markup += "Z";
			return markup;
		}
		/// <summary>
		/// 用于可视化界面范围界面绘制
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private string DrawPolygon(Point[] source)
		{
			if (source == null)
			{
				return null;
			}
			Point[] points = new Point[source.Length];
			Array.Copy(source, 0, points, 0, source.Length);
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			// The outline starts from center and clamps outside stretches to radius R. Each step
			// compares the previous and current points with R. Example with polar radii 5, 12, 12,
			// 5 and R = 10: the markup is M center, L p0, L p1 clamped, L p2 clamped, L p3, L
			// center, Z.
			string markup = "M" + center.X + "," + center.Y;
			for (int i = 0; i < points.Length; i++)
			{
				if (i != 0)
				{
					Conversion.Cartesian_Coordinates_To_Polar_Coordinates(points[i - 1], out PolarCoordinates polarCoordinates1);
					Conversion.Cartesian_Coordinates_To_Polar_Coordinates(points[i], out PolarCoordinates polarCoordinates2);
					// On leaving the circle, the point emitted lies at radius R on the angle of
					// points[i] itself, not where the segment crosses the circle.
					if (polarCoordinates1.R < R && polarCoordinates2.R >= R)
					{
						polarCoordinates2.R = R;
						Point point = Conversion.ConvertPolarToCartesian(polarCoordinates2.R, polarCoordinates2.Q);
						markup = markup + "L" + point.X + "," + point.Y;
					}
					else if (polarCoordinates1.R < R && polarCoordinates2.R < R)
					{

					}
					else if (polarCoordinates1.R >= R && polarCoordinates2.R >= R)
					{
						// While staying outside, each point is pulled in to radius R along its own
						// angle.
						polarCoordinates2.R = R;
						Point point = Conversion.ConvertPolarToCartesian(polarCoordinates2.R, polarCoordinates2.Q);
						markup = markup + "L" + point.X + "," + point.Y;
					}
					else if (polarCoordinates1.R >= R && polarCoordinates2.R < R)
					{
						// On re-entering, the inside point is emitted and the outline returns to
						// center.
						markup = markup + "L" + points[i].X + "," + points[i].Y + "L" + center.X + "," + center.Y;
					}
				}
				// An inside point followed by an outside one is emitted here, before the next
				// iteration adds the clamped point. This is the only way points[0] can be emitted:
				// if it lies outside, it is never drawn. An inside point whose neighbours on both
				// sides are also inside adds nothing.
				if (i != points.Length - 1)
				{
					Conversion.Cartesian_Coordinates_To_Polar_Coordinates(points[i], out PolarCoordinates polarCoordinates1);
					Conversion.Cartesian_Coordinates_To_Polar_Coordinates(points[i + 1], out PolarCoordinates polarCoordinates2);
					if (polarCoordinates1.R < R && polarCoordinates2.R >= R)
					{
						markup = markup + "L" + points[i].X + "," + points[i].Y;
					}
				}
			}
			markup += "Z";
			return markup;
		}
		/// <summary>
		/// 实时数据
		/// </summary>
		private string RealTime()
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			// This builds a closed outline straight through the points of the arrayList field, in
			// order, with no centre point. An empty list returns null.
			if (arrayList.Count < 1)
			{
				return null;
			}
			string markup = "M" + arrayList[0].X + "," + arrayList[0].Y;
			for (int i = 1; i < arrayList.Count; i++)
			{
				markup = markup + "L" + arrayList[i].X + "," + arrayList[i].Y;
			}
			markup += "Z";
			return markup;
		}
		private string DrawCurve(List<Point> arrayList)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			// This produces the same markup as RealTime but over the argument, which hides the
			// field of the same name. The outline is also closed with Z.
			if (arrayList.Count < 1)
			{
				return null;
			}
			string markup = "M " + arrayList[0].X + "," + arrayList[0].Y;
			for (int i = 1; i < arrayList.Count; i++)
			{
				markup = markup + "L" + arrayList[i].X + "," + arrayList[i].Y;
			}
			markup += "Z";
			return markup;
		}
		#endregion
	}
}

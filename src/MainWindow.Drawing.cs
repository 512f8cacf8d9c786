/*
 * Turns left clicks on the canvas into shapes for the selected drawing area.
 * Canvas_MouseLeftButtonDown sets the area's fill colour and passes the click to DrawClick, which
 * treats the enter and up counters as a two-phase state: when they are equal a click starts a
 * shape, and when enter is ahead a later click finishes it. A finished shape becomes a list of
 * GraphicsAndOperations, built from IntersectsLine, IntersectsRound or IntersectsSector and
 * flagged true to add or false for the Cancel variants. That list is appended to Revocation for
 * the area and redrawn by DrawRevocation. ClearDraw rolls back a shape still in progress, and
 * IsDraw refuses to start most shapes in a fixed angular band.
 */
using IXRALIN.ViewModel;
using IXRALIN.ViewModel.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using IXRALIN.Tool;

namespace IXRALIN
{
    /// <summary>
    ///  MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 一个绘制操作（不含撤销与前进）
        /// </summary>
        /// <param name="markup"></param>
        /// <returns></returns>
        Path DrawPath(string markup)
        {
            // Null markup yields null rather than an empty Path, so a caller that adds the result
            // to a panel gets null and not an empty shape.
            if (markup==null)
            {
                return null;
            }
            // Hit testing is off so the shape never takes the mouse clicks that drive drawing. The
            // stroke is five times _BorderThickness, so a thickness of 0.4 draws a 2-unit outline.
            var path = new Path
            {
                IsHitTestVisible = false,
                Stroke = BorderColor,
                StrokeThickness = _BorderThickness * 5,
                Fill = FillColor,
                Opacity = Transparency
            };
            // The WPF Geometry type converter parses path markup such as "M 0,0 L 10,10" into a
            // geometry. Unlike the coloured overload, this one lets a parse exception reach the
            // caller.
            var converter = TypeDescriptor.GetConverter(typeof(Geometry));
            path.Data = (Geometry)converter.ConvertFrom(markup);
            return path;
        }
        /// <summary>
        /// 可选颜色的绘制
        /// </summary>
        /// <param name="markup"></param>
        /// <param name="solidColorBrush"></param>
        /// <returns></returns>
        Path DrawPath(string markup, SolidColorBrush solidColorBrush)
        {
            // Same null rule as the one-argument overload.
            if (markup==null)
            {
                return null;
            }
            // Same settings as the one-argument overload, except that the fill comes from the
            // argument instead of FillColor.
            var path = new Path
            {
                IsHitTestVisible = false,
                Stroke = BorderColor,
                StrokeThickness = _BorderThickness * 5,
                Fill = solidColorBrush,
                Opacity = Transparency
            };
            // If the markup cannot be parsed, the exception is swallowed and the path is returned
            // with no Data, so it is a valid element that draws nothing.
            try
            {
                var converter = TypeDescriptor.GetConverter(typeof(Geometry));
                path.Data = (Geometry)converter.ConvertFrom(markup);
            }
            catch (Exception)
            {
                return path;
            }
            return path;
        }
        /// <summary>
        /// 判断点是否在当前区域的半径范围内
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool IsWithinRadius(Point point)
        {
            // Plain Euclidean distance to the field center, compared with the field R. A point
            // exactly R away counts as inside: with center (0,0) and R 5, (3,4) is inside and
            // (4,4), about 5.66 away, is not.
            if (Math.Sqrt((point.X - center.X) * (point.X - center.X) + (point.Y - center.Y) * (point.Y - center.Y)) > R)
            {
                return false;
            }
            return true;
        }
        private bool IsDraw()
        {
            PolarCoordinates polar;
            // The mouse position relative to canvas is converted to polar form, and below its
            // angle Q is turned from radians into degrees.
            Tool.Conversion.Cartesian_Coordinates_To_Polar_Coordinates(Mouse.GetPosition(canvas), out polar);
            // Angles strictly between 225 and 315.5 degrees are refused with a message looked up
            // from resources. For example, Q = 3π/2 gives 270 and blocks the click, while exactly
            // 225 passes.
            if (polar.Q / Math.PI * 180 <315.5 && polar.Q / Math.PI * 180 > 225)
            {
                资源.MessageBox.Show(FindResource("ThisAreaCannotBeDrawn"));
                return false;
            }
            return true;
        }
        /// <summary>
        ///  画多边形便利顶点
        /// </summary>
        /// <param name="additive"></param>
        /// <returns></returns>
        private List<GraphicsAndOperations> PointSetToPolarCoordinates(bool additive)
        {
            List<GraphicsAndOperations> tr = new List<GraphicsAndOperations>();
            // Reads the shared arrayList field filled by the polygon clicks. Fewer than two
            // vertices give null, not an empty list, and two vertices give the edge 0-1 twice,
            // once in each direction.
            if (arrayList.Count < 2)
            {
                return null;
            }
            // Each vertex joins the next and the last joins the first, so three vertices give the
            // edges 0-1, 1-2 and 2-0. Every edge carries the same additive flag.
            for (int i = 0; i < arrayList.Count; i++)
            {
                if (i == arrayList.Count - 1)
                {
                    tr.Add(new GraphicsAndOperations(additive, IntersectsLine(arrayList[i], arrayList[0])));
                }
                else
                {
                    tr.Add(new GraphicsAndOperations(additive, IntersectsLine(arrayList[i], arrayList[i + 1])));
                }
            }
            return tr;
        }
        /// <summary>
        /// 记录曲线采样点
        /// </summary>
        /// <param name="arrayList"></param>
        /// <param name="additive"></param>
        /// <returns></returns>
        private List<GraphicsAndOperations> PointCurve(List<Point> arrayList,bool additive)
        {
            // The arrayList parameter hides the field of the same name, so this works on whatever
            // list is passed, which is curveArrayList in DrawClick.
            List<GraphicsAndOperations> tr = new List<GraphicsAndOperations>();
            if (arrayList.Count < 2)
            {
                // A single point becomes one entry holding just that point, mapped through
                // ScreenToCustom before the polar conversion. An empty list returns an empty list
                // rather than null.
                if (arrayList.Count == 1)
                {
                    List<PolarCoordinates> polarPoints = new List<PolarCoordinates>();
                    Conversion.ConvertToPolarCoordinates(ScreenToCustom(arrayList[0]), out PolarCoordinates p);
                    polarPoints.Add(p);
                    tr.Add(new GraphicsAndOperations(additive, polarPoints));
                    return tr;
                }
                return tr;
            }
            // Two or more points are joined into a closed loop exactly as in
            // PointSetToPolarCoordinates, so a curve of two points gives the segment there and
            // back.
            for (int i = 0; i < arrayList.Count; i++)
            {
                if (i == arrayList.Count - 1)
                {
                    tr.Add(new GraphicsAndOperations(additive, IntersectsLine(arrayList[i], arrayList[0])));
                }
                else
                {
                    tr.Add(new GraphicsAndOperations(additive, IntersectsLine(arrayList[i], arrayList[i+1])));
                }
            }
            return tr;
        }
        /// <summary>
        /// Handles one canvas click for the current operation. area is the area index, and path is
        /// that area's path, which is removed from the canvas before the area's shapes are redrawn
        /// from Revocation.
        /// </summary>
        private void DrawClick(ref Path path,int area)
        {
            // Every click first drops both out-of-area paths from the canvas and replaces them
            // with new empty Path objects, even when the click later returns early.
            canvas.Children.Remove(OutOfAreaRegionPath[0]);
            canvas.Children.Remove(OutOfAreaRegionPath[1]);
            OutOfAreaRegionPath[1] = new Path();
            OutOfAreaRegionPath[0] = new Path();
            // Each case follows one pattern. While enter equals up nothing is in progress, and the
            // click starts a shape, leaving enter one ahead. The finishing click raises up to
            // match, removes the RealTimePath preview and the area's path, records the shape in
            // Revocation and clears ReverseRevocation.
            switch (operation)
            {
                case IXRALIN.ViewModel.Common.Operation.rectangular://矩形
                    // Start click: it is refused inside the IsDraw band; otherwise the position is
                    // kept in the field k as the first corner until the finishing click.
                    if (enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        k = Mouse.GetPosition(canvas);
                        enter++;
                    }
                    else
                    {
                        canvas.Children.Remove(RealTimePath);
                        up++;
                        canvas.Children.Remove(path);
                        Point farCorner = Mouse.GetPosition(canvas);
                        // sideCorner is the corner that shares k's X and the click's Y. With k =
                        // (10,10) and a click at (30,40), the edges are (30,40)-(30,10),
                        // (10,40)-(30,40), (30,10)-(10,10) and (10,10)-(10,40).
                        Point sideCorner = new Point(k.X, farCorner.Y);
                        var tr = new List<GraphicsAndOperations>
                        {
                            new GraphicsAndOperations(true, IntersectsLine(farCorner, new Point(farCorner.X, k.Y))),
                            new GraphicsAndOperations(true, IntersectsLine(sideCorner, farCorner)),
                            new GraphicsAndOperations(true, IntersectsLine(new Point(farCorner.X, k.Y), k)),
                            new GraphicsAndOperations(true, IntersectsLine(k, sideCorner))
                        };
                        // area is the selected area index. It is cast to DrawRegion so the undo
                        // entry belongs to that area.
                        Revocation.Add(new FigureAndColor((DrawRegion)area, tr));// 实际操作需针对当前绘画区域添加
                        DrawRevocation(Revocation);
                        // Adding a new entry empties ReverseRevocation, so nothing stored there
                        // outlasts a newly added shape.
                        ReverseRevocation.Clear();
                    }

                    break;
                case IXRALIN.ViewModel.Common.Operation.CancelRectangular://反矩形
                    // Same two clicks as the rectangle, but every edge is flagged false, so the
                    // entry is a cancel shape rather than an added one.
                    if (enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        k = Mouse.GetPosition(canvas);
                        enter++;
                    }
                    else
                    {
                        canvas.Children.Remove(RealTimePath);
                        up++;
                        canvas.Children.Remove(path);
                        Point farCorner = Mouse.GetPosition(canvas);
                        Point sideCorner = new Point(k.X, farCorner.Y);
                        var tr = new List<GraphicsAndOperations>
                        {
                            new GraphicsAndOperations(false, IntersectsLine(farCorner, new Point(farCorner.X, k.Y))),
                            new GraphicsAndOperations(false, IntersectsLine(sideCorner, farCorner)),
                            new GraphicsAndOperations(false, IntersectsLine(new Point(farCorner.X, k.Y), k)),
                            new GraphicsAndOperations(false, IntersectsLine(k, sideCorner))
                        };
                        Revocation.Add(new FigureAndColor((DrawRegion)area, tr));// 实际操作需针对当前绘画区域添加
                        DrawRevocation(Revocation);
                        ReverseRevocation.Clear();
                    }

                    break;
                case IXRALIN.ViewModel.Common.Operation.Line://直线
                    // The first click stores one end in k; the second click supplies the other end
                    // and records a single edge.
                    if (enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        enter++;
                        k = Mouse.GetPosition(canvas);

                    }
                    else
                    {
                        canvas.Children.Remove(RealTimePath);
                        up++;
                        canvas.Children.Remove(path);
                        Point point = Mouse.GetPosition(canvas);
                        var tr = new List<GraphicsAndOperations>
                        {
                            new GraphicsAndOperations(true, IntersectsLine(point, k))
                        };
                        Revocation.Add(new FigureAndColor((DrawRegion)area, tr));// 实际操作需针对当前绘画区域添加
                        DrawRevocation(Revocation);
                        ReverseRevocation.Clear();
                    }

                    break;

                case IXRALIN.ViewModel.Common.Operation.circle://圆
                    // k becomes the centre, and the second click gives a point on the rim.
                    if (enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        enter++;
                        k = Mouse.GetPosition(canvas);

                    }
                    else
                    {
                        canvas.Children.Remove(RealTimePath);
                        up++;
                        canvas.Children.Remove(path);
                        // The radius below is a local R that hides the field R used by IsWithinRadius.
                        // With k = (0,0) and a click at (3,4), the radius is 5.
                        Point rimPoint = Mouse.GetPosition(canvas);
                        //半径
                        var R = Math.Sqrt(Math.Pow(k.X - rimPoint.X, 2) + Math.Pow(k.Y - rimPoint.Y, 2));
                        var tr = new List<GraphicsAndOperations>
                        {
                            new GraphicsAndOperations(true, IntersectsRound(k, R))
                        };
                        Revocation.Add(new FigureAndColor((DrawRegion)area, tr));// 实际操作需针对当前绘画区域添加
                        DrawRevocation(Revocation);
                        ReverseRevocation.Clear();
                    }

                    break;
                case IXRALIN.ViewModel.Common.Operation.CancelCircle://反圆
                    // Identical to the circle apart from the false flag on its single entry.
                    if (enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        enter++;
                        k = Mouse.GetPosition(canvas);

                    }
                    else
                    {
                        canvas.Children.Remove(RealTimePath);
                        up++;
                        canvas.Children.Remove(path);
                        Point rimPoint = Mouse.GetPosition(canvas);
                        //半径
                        var R = Math.Sqrt(Math.Pow(k.X - rimPoint.X, 2) + Math.Pow(k.Y - rimPoint.Y, 2));
                        var tr = new List<GraphicsAndOperations>
                        {
                            new GraphicsAndOperations(false, IntersectsRound(k, R))
                        };
                        Revocation.Add(new FigureAndColor((DrawRegion)area, tr));// 实际操作需针对当前绘画区域添加
                        DrawRevocation(Revocation);
                        ReverseRevocation.Clear();
                    }

                    break;
                case IXRALIN.ViewModel.Common.Operation.polygon://多边形
                    // The first vertex goes into both k and the shared arrayList. Later clicks
                    // append to the same list until a quick second click near the last one closes
                    // it.
                    if (enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        enter++;
                        k = Mouse.GetPosition(canvas);
                        arrayList.Add(k);

                    }
                    else
                    {
                        Point polygon = Mouse.GetPosition(canvas);
                        // The click is appended before the closing test, so the finishing click of
                        // a double click also becomes a vertex.
                        arrayList.Add(polygon);
                        var time = DateTime.Now.Ticks;
                        // If no earlier timestamp exists, the click only seeds it and returns.
                        // This early return also skips LightUndoRedoIcons.
                        if (!_oncetime.HasValue)
                        {
                            _oncetime = time;
                            k = polygon;
                            return;
                        }
                        long? elapsedTicks = time - _oncetime;
                        const long second = TimeSpan.TicksPerSecond;
                        // DateTime ticks are 100-nanosecond units, so TimeSpan.TicksPerSecond is
                        // ten million. A click closes the polygon only if it comes under one
                        // second after the previous click and lies under 4 units from it on both
                        // axes. A click at (102,101) 0.3 s after one at (100,100) closes; a click
                        // at (106,101), or one 1.2 s later, becomes another vertex.
                        if (elapsedTicks < second && elapsedTicks != null && Math.Abs(polygon.X - k.X) < 4 && Math.Abs(polygon.Y - k.Y) < 4)
                        {
                            canvas.Children.Remove(RealTimePath);
                            up++;
                            canvas.Children.Remove(path);
                            // PointSetToPolarCoordinates reads arrayList, so the list is cleared
                            // only after the entry has been built.
                            Revocation.Add(new FigureAndColor((DrawRegion)area, PointSetToPolarCoordinates(true)));// 实际操作需针对当前绘画区域添加
                            DrawRevocation(Revocation);
                            arrayList.Clear();
                            ReverseRevocation.Clear();
                        }

                        else
                        {
                            // Not a close: this click becomes the reference time and point for the
                            // next test.
                            _oncetime = time;
                            k = polygon;
                        }
                    }
                    break;
                case IXRALIN.ViewModel.Common.Operation.CancelPolygon://反多边形
                    // Same flow as the polygon, ending in PointSetToPolarCoordinates(false) so
                    // every edge is a cancel edge.
                    if (enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        enter++;
                        k = Mouse.GetPosition(canvas);
                        arrayList.Add(k);

                    }
                    else
                    {
                        Point polygon = Mouse.GetPosition(canvas);
                        arrayList.Add(polygon);
                        var time = DateTime.Now.Ticks;
                        if (!_oncetime.HasValue)
                        {
                            _oncetime = time;
                            k = polygon;
                            return;
                        }
                        long? elapsedTicks = time - _oncetime;
                        const long second = TimeSpan.TicksPerSecond;
                        if (elapsedTicks < second && elapsedTicks != null && Math.Abs(polygon.X - k.X) < 4 && Math.Abs(polygon.Y - k.Y) < 4)
                        {
                            canvas.Children.Remove(RealTimePath);
                            up++;
                            canvas.Children.Remove(path);

                            Revocation.Add(new FigureAndColor((DrawRegion)area, PointSetToPolarCoordinates(false)));// 实际操作需针对当前绘画区域添加
                            DrawRevocation(Revocation);
                            arrayList.Clear();
                            ReverseRevocation.Clear();
                        }
                        else
                        {
                            _oncetime = time;
                            k = polygon;
                        }

                    }
                    break;
                case IXRALIN.ViewModel.Common.Operation.CancelLine://反直线
                    // Same two clicks as Line, with the single edge flagged false.
                    if (enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        enter++;
                        k = Mouse.GetPosition(canvas);

                    }
                    else
                    {
                        canvas.Children.Remove(RealTimePath);
                        up++;
                        canvas.Children.Remove(path);
                        Point point = Mouse.GetPosition(canvas);
                        var tr = new List<GraphicsAndOperations>
                        {
                            new GraphicsAndOperations(false, IntersectsLine(point, k))
                        };
                        Revocation.Add(new FigureAndColor((DrawRegion)area, tr));// 实际操作需针对当前绘画区域添加
                        DrawRevocation(Revocation);
                        ReverseRevocation.Clear();
                    }

                    break;
                case IXRALIN.ViewModel.Common.Operation.Curve://曲线
                    // The first click restarts curveArrayList with the current point, which drops
                    // anything left from an earlier curve.
                    if (enter==up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        curveArrayList.Clear();
                        curveArrayList.Add(Mouse.GetPosition(canvas));
                       
                        enter++;
                    }
                    else
                    {
                        canvas.Children.Remove(RealTimePath);
                        up++;
                        canvas.Children.Remove(path);
                        // The second click adds the end point. PointCurve then builds the closed
                        // loop from every point in curveArrayList at this moment.
                        curveArrayList.Add(Mouse.GetPosition(canvas));
                        Revocation.Add(new FigureAndColor((DrawRegion)area, PointCurve(curveArrayList,true)));// 实际操作需针对当前绘画区域添加
                        DrawRevocation(Revocation);
                        ReverseRevocation.Clear();
                    }
                    break;
                case IXRALIN.ViewModel.Common.Operation.CancelCurve://反曲线
                    // Same two clicks as Curve, with every entry flagged false.
                    if (enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        curveArrayList.Clear();
                        curveArrayList.Add(Mouse.GetPosition(canvas));

                        enter++;
                    }
                    else
                    {
                        canvas.Children.Remove(RealTimePath);
                        up++;
                        canvas.Children.Remove(path);
                        curveArrayList.Add(Mouse.GetPosition(canvas));
                        Revocation.Add(new FigureAndColor((DrawRegion)area, PointCurve(curveArrayList,false)));// 实际操作需针对当前绘画区域添加
                        DrawRevocation(Revocation);
                        ReverseRevocation.Clear();
                    }
                    break;
                case IXRALIN.ViewModel.Common.Operation.Sector:
                    // A sector takes four clicks. A is the centre, B sets the radius |AB| and C
                    // sets the second edge. The fourth click, D, is only used to set keepInside. Only
                    // the first click bumps enter, and no dead-angle check is made in this case.
                    if (sectorArrayList.Count < 3)
                    {
                        if (sectorArrayList.Count == 0 && enter == up)
                        {
                            enter++;
                        }
                        sectorArrayList.Add(Mouse.GetPosition(canvas));

                    }
                    else
                    {
                        // Fourth click: only now is up raised, which closes the state opened by
                        // the first click.
                        up++;
                        List<GraphicsAndOperations> sectorOutline = new List<GraphicsAndOperations>();
                        canvas.Children.Remove(path);
                        Point sectorPointA = sectorArrayList[0];
                        Point sectorPointB = sectorArrayList[1];
                        Point sectorPointC = sectorArrayList[2];
                        Point sectorPointD = Mouse.GetPosition(canvas);

                        //半径
                        double R = Math.Sqrt(Math.Pow(sectorPointA.X - sectorPointB.X, 2) + Math.Pow(sectorPointA.Y - sectorPointB.Y, 2));
                        // The sign of CrossProduct(A, B, C) selects which pair of sign tests on D sets
                        // keepInside. The else branch repeats this with both tests flipped.
                        if (CrossProduct(sectorPointA, sectorPointB, sectorPointC) > 0)
                        {
                            // keepInside is true only when D passes both tests for this
                            // orientation. It then goes to IntersectsSector with A as centre and
                            // radius |AB|; for example, A (0,0) and B (30,40) give R 50.
                            bool keepInside = CrossProduct(sectorPointA, sectorPointB, sectorPointD) > 0 && CrossProduct(sectorPointA, sectorPointC, sectorPointD) < 0;
                            // The straight edges A-C and A-B are stored before the arc, so each
                            // sector gives three entries.
                            sectorOutline.Add(new GraphicsAndOperations(true, IntersectsLine(sectorPointA, sectorPointC)));
                            sectorOutline.Add(new GraphicsAndOperations(true, IntersectsLine(sectorPointA, sectorPointB)));
                            sectorOutline.Add(new GraphicsAndOperations(true, IntersectsSector(sectorPointA, R, keepInside)));
                            Revocation.Add(new FigureAndColor((DrawRegion)area, sectorOutline));// 实际操作需针对当前绘画区域添加
                        }
                        else
                        {
                            bool keepInside = CrossProduct(sectorPointA, sectorPointB, sectorPointD) < 0 && CrossProduct(sectorPointA, sectorPointC, sectorPointD) > 0;
                            sectorOutline.Add(new GraphicsAndOperations(true, IntersectsLine(sectorPointA, sectorPointC)));
                            sectorOutline.Add(new GraphicsAndOperations(true, IntersectsLine(sectorPointA, sectorPointB)));
                            sectorOutline.Add(new GraphicsAndOperations(true, IntersectsSector(sectorPointA, R, keepInside)));
                            Revocation.Add(new FigureAndColor((DrawRegion)area, sectorOutline));// 实际操作需针对当前绘画区域添加
                        }

                        // Here the preview is removed after the redraw, and sectorArrayList is
                        // emptied so that the next click starts a new sector from its centre.
                        DrawRevocation(Revocation);
                        canvas.Children.Remove(RealTimePath);
                        sectorArrayList.Clear();// 绘制完之后清空
                        ReverseRevocation.Clear();

                    }

                    break;
                case IXRALIN.ViewModel.Common.Operation.CancelSector://反扇形
                    // Same four clicks as Sector, with all three entries flagged false.
                    if (sectorArrayList.Count < 3)
                    {
                        if (sectorArrayList.Count == 0 && enter == up)
                        {
                            enter++;
                        }
                        sectorArrayList.Add(Mouse.GetPosition(canvas));

                    }
                    else
                    {
                        up++;
                        List<GraphicsAndOperations> sectorOutline = new List<GraphicsAndOperations>();

                        canvas.Children.Remove(path);



                        Point sectorPointA = sectorArrayList[0];
                        Point sectorPointB = sectorArrayList[1];
                        Point sectorPointC = sectorArrayList[2];
                        Point sectorPointD = Mouse.GetPosition(canvas);

                        //半径
                        var R = Math.Sqrt(Math.Pow(sectorPointA.X - sectorPointB.X, 2) + Math.Pow(sectorPointA.Y - sectorPointB.Y, 2));
                        if (CrossProduct(sectorPointA, sectorPointB, sectorPointC) > 0)
                        {
                            bool keepInside = CrossProduct(sectorPointA, sectorPointB, sectorPointD) > 0 && CrossProduct(sectorPointA, sectorPointC, sectorPointD) < 0;
                            sectorOutline.Add(new GraphicsAndOperations(false, IntersectsLine(sectorPointA, sectorPointC)));
                            sectorOutline.Add(new GraphicsAndOperations(false, IntersectsLine(sectorPointA, sectorPointB)));
                            sectorOutline.Add(new GraphicsAndOperations(false, IntersectsSector(sectorPointA, R, keepInside)));

                            Revocation.Add(new FigureAndColor((DrawRegion)area, sectorOutline));// 实际操作需针对当前绘画区域添加
                        }
                        else
                        {
                            bool keepInside = CrossProduct(sectorPointA, sectorPointB, sectorPointD) < 0 && CrossProduct(sectorPointA, sectorPointC, sectorPointD) > 0;
                            sectorOutline.Add(new GraphicsAndOperations(false, IntersectsLine(sectorPointA, sectorPointC)));
                            sectorOutline.Add(new GraphicsAndOperations(false, IntersectsLine(sectorPointA, sectorPointB)));
                            sectorOutline.Add(new GraphicsAndOperations(false, IntersectsSector(sectorPointA, R, keepInside)));

                            Revocation.Add(new FigureAndColor((DrawRegion)area, sectorOutline));// 实际操作需针对当前绘画区域添加
                        }
                        DrawRevocation(Revocation);
                        canvas.Children.Remove(RealTimePath);
                        sectorArrayList.Clear();// 绘制完之后清空
                        ReverseRevocation.Clear();

                    }

                    break;
                case IXRALIN.ViewModel.Common.Operation.Ruler:
                    // The ruler draws a measuring line instead of recording a shape: nothing goes
                    // into Revocation, and ReverseRevocation is left alone.
                    if(enter == up)
                    {
                        if (!IsDraw())
                        {
                            return;
                        }
                        enter++;
                        k = Mouse.GetPosition(canvas);
                    }
                    else
                    {
                        
                        canvas.Children.Remove(RealTimePath);
                        up++;
                        Point point = Mouse.GetPosition(canvas);

                        // Only one ruler line is kept, because the previous RulerPath is removed
                        // before a new line from k to the click replaces it.
                        canvas.Children.Remove(RulerPath);
                        RulerPath = DrawLine(k, point);
                      
                        canvas.Children.Add(RulerPath);

                        // The readouts use lastpoint and k, scaled by 40 and passed to Round with
                        // 2. With k (10,10) and lastpoint (13,14), the raw values are 200 for the
                        // length, 120 for DeltaX and 160 for DeltaY.
                        MainVM.Deltalength =
                            Round(Math.Sqrt((lastpoint.X - k.X) * (lastpoint.X - k.X) +
                            (lastpoint.Y - k.Y) * (lastpoint.Y - k.Y)) * 40,2).ToString();
                        MainVM.DeltaX = Round(Math.Abs((lastpoint.X - k.X))*40,2).ToString();
                        MainVM.DeltaY = Round(Math.Abs((lastpoint.Y - k.Y))*40,2).ToString();

                    }
                    break;
            }
            // Reached after every case that does not return early, including start clicks and
            // polygon clicks that do not close.
            LightUndoRedoIcons();
        }
        /// <summary>
        /// 撤销当前正在绘制的图像
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearDraw(object sender, MouseButtonEventArgs e)
        {
            // Only a shape already started, with enter ahead of up, can be dropped, and only after
            // the user confirms.
            if (enter > up && 资源.MessageBox.Ask(FindResource("UndrawOrNot")))
            {
                sectorArrayList.Clear();// 绘制完之后清空
                arrayList.Clear();
                // Lowering enter makes the counters equal again, so the next canvas click starts a
                // fresh shape. curveArrayList is not cleared here, but the next curve start click
                // resets it.
                enter--;
                canvas.Children.Remove(RealTimePath);
            }
        }
        /// <summary>
        /// 进行一次绘画操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //移到鼠标点击出判断是否开始画
            int i = TheCurrentlySelectedArea;
            // -1 means no area is selected, and the click is ignored.
            if (-1 != i)
            {
                // The area's colour becomes FillColor, which the one-argument DrawPath uses as its
                // fill.
                FillColor = COLOR[i];
            }
            else
            {
               return;
            }
            // RegionPath[i] is passed by ref, so DrawClick removes that element's current path
            // from the canvas when a shape is finished.
            DrawClick(ref RegionPath[i], i);

        }
    }
}

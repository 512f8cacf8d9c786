/*
 * Handles mouse and toolbar input on the main window's drawing canvas: cursor readouts, live
 * previews of the shape being drawn, undo, clearing a region, wheel zoom and drag panning. Toolbar
 * handlers set the shared operation field and, when enter is ahead of up, raise up by one.
 * Canvas_MouseMove switches on operation and, in most cases only while enter exceeds up, rebuilds
 * a preview from the anchor k or from the collected point lists. The preview is held in
 * RealTimePath and the ruler line in RulerPath. Each redraw removes the old child before adding
 * the new one, so the canvas keeps a single copy. Zooming clears the canvas and re-adds the
 * coordinate system and the stored region, ruler and anomaly paths.
 */
namespace IXRALIN
{
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Runs on every cursor move over the canvas. It first refreshes the four coordinate
        /// readouts, then redraws the preview for the current operation. The enter &gt; up test is
        /// what separates a gesture in progress from an idle cursor.
        /// </summary>
        private void Canvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The cursor is mapped through ScreenToCustom, scaled by 40, rounded to two decimals
            // and shown with "mm". For example, a custom X of 0.5 is shown as "20mm".
            CoordinateX.Text = Round(ScreenToCustom(System.Windows.Input.Mouse.GetPosition(canvas)).X * 40, 2).ToString(IXRALIN.Model.Setting.CULTUREINFO) + "mm";

            CoordinateY.Text = Round(ScreenToCustom(System.Windows.Input.Mouse.GetPosition(canvas)).Y * 40, 2).ToString(IXRALIN.Model.Setting.CULTUREINFO) + "mm";

            // The polar readout is taken from the raw canvas position, not from the ScreenToCustom
            // point used for X and Y. R is scaled by 40 like the other lengths.
            IXRALIN.Tool.Conversion.Cartesian_Coordinates_To_Polar_Coordinates(new System.Windows.Point(System.Windows.Input.Mouse.GetPosition(canvas).X, System.Windows.Input.Mouse.GetPosition(canvas).Y), out IXRALIN.ViewModel.PolarCoordinates pol);
            showR.Text = Round(pol.R * 40, 2).ToString(IXRALIN.Model.Setting.CULTUREINFO) + "mm";
            // The angle Q is turned from radians into degrees and subtracted from 180. Q = 0 gives
            // 180° and Q = π gives 0°.
            double angle = 180 - pol.Q / System.Math.PI * 180;
            // Values below -90 are wrapped up by a full turn. Q = 1.6π gives 180 - 288 = -108,
            // which becomes 252°.
            if (angle < -90.0)
            {
                angle += 360.0;
            }
            showAngle.Text = Round(angle, 1).ToString(IXRALIN.Model.Setting.CULTUREINFO) + "°";

            // Operations not listed here, such as mobile, draw no preview; panning for mobile is
            // handled in Img_MouseMove.
            switch (operation)
            {
                case IXRALIN.ViewModel.Common.Operation.rectangular:
                    // k is the anchor of the current gesture. Each move replaces the preview with
                    // a fresh rectangle from k to the cursor, and lastpoint keeps the latest
                    // cursor position.
                    if (enter > up)
                    {
                        lastpoint = System.Windows.Input.Mouse.GetPosition(canvas);
                        canvas.Children.Remove(RealTimePath);
                        // The old preview must be removed before RealTimePath is reassigned. Once
                        // the field points at the new path, the old one could no longer be found
                        // to remove it.
                        RealTimePath = Draw_a_rectangle(k, lastpoint);
                        canvas.Children.Add(RealTimePath);
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.CancelRectangular:
                    if (enter > up)
                    {
                        lastpoint = System.Windows.Input.Mouse.GetPosition(canvas);
                        canvas.Children.Remove(RealTimePath);
                        RealTimePath = Draw_a_rectangle(k, lastpoint);
                        canvas.Children.Add(RealTimePath);
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.Line:
                    if (enter > up)
                    {
                        lastpoint = System.Windows.Input.Mouse.GetPosition(canvas);
                        canvas.Children.Remove(RealTimePath);
                        RealTimePath = DrawLine(k, lastpoint);
                        canvas.Children.Add(RealTimePath);
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.circle:
                    if (enter > up)
                    {
                        lastpoint = System.Windows.Input.Mouse.GetPosition(canvas);
                        canvas.Children.Remove(RealTimePath);
                        RealTimePath = DrawCircle(k, lastpoint);
                        canvas.Children.Add(RealTimePath);
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.CancelCircle:
                    if (enter > up)
                    {
                        lastpoint = System.Windows.Input.Mouse.GetPosition(canvas);
                        canvas.Children.Remove(RealTimePath);
                        RealTimePath = DrawCircle(k, lastpoint);
                        canvas.Children.Add(RealTimePath);
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.polygon:
                    if (enter > up)
                    {
                        // The cursor is appended to arrayList only long enough for RealTime() to
                        // build a path that closes on the cursor. It is removed again right away,
                        // so arrayList keeps only the vertices that were actually clicked.
                        lastpoint = System.Windows.Input.Mouse.GetPosition(canvas);
                        canvas.Children.Remove(RealTimePath);
                        arrayList.Add(lastpoint);
                        RealTimePath = DrawPath(RealTime());
                        arrayList.RemoveAt(arrayList.Count - 1);
                        canvas.Children.Add(RealTimePath);
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.CancelPolygon:
                    if (enter > up)
                    {
                        lastpoint = System.Windows.Input.Mouse.GetPosition(canvas);
                        canvas.Children.Remove(RealTimePath);
                        arrayList.Add(lastpoint);
                        RealTimePath = DrawPath(RealTime());
                        arrayList.RemoveAt(arrayList.Count - 1);
                        canvas.Children.Add(RealTimePath);
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.CancelLine:
                    if (enter > up)
                    {
                        lastpoint = System.Windows.Input.Mouse.GetPosition(canvas);
                        canvas.Children.Remove(RealTimePath);
                        RealTimePath = DrawLine(k, lastpoint);
                        canvas.Children.Add(RealTimePath);
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.Curve:
                    if (enter > up)
                    {
                        // Unlike the polygon case, each cursor position stays in curveArrayList.
                        // The curve therefore grows with every move while the gesture lasts, and
                        // DrawCurve is rebuilt from the whole list each time.
                        curveArrayList.Add(System.Windows.Input.Mouse.GetPosition(canvas));

                        canvas.Children.Remove(RealTimePath);
                        RealTimePath = DrawPath(DrawCurve(curveArrayList));
                        // DrawPath can give back null here. Adding null to Children would throw,
                        // so the preview is only added when a path exists.
                        if (RealTimePath is object)
                        {
                            canvas.Children.Add(RealTimePath);
                        }
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.CancelCurve:
                    if (enter > up)
                    {
                        curveArrayList.Add(System.Windows.Input.Mouse.GetPosition(canvas));

                        canvas.Children.Remove(RealTimePath);
                        RealTimePath = DrawPath(DrawCurve(curveArrayList));
                        if (RealTimePath is object)
                        {
                            canvas.Children.Add(RealTimePath);
                        }
                    }
                    break;

                case IXRALIN.ViewModel.Common.Operation.Sector:
                    // A sector is built in three steps, keyed on how many points sectorArrayList
                    // holds. One point (the centre): a radius line follows the cursor. Two points:
                    // the radius follows the cursor and both candidate sectors are outlined. Three
                    // points: the cursor picks which of the two sectors is drawn. This case does
                    // not check enter > up.
                    if (sectorArrayList.Count == 1)
                    {
                        canvas.Children.Remove(RealTimePath);
                        RealTimePath = DrawLine(sectorArrayList[0], System.Windows.Input.Mouse.GetPosition(canvas));
                        canvas.Children.Add(RealTimePath);
                    }
                    else if (sectorArrayList.Count == 2)
                    {
                        System.Windows.Point a = new System.Windows.Point(sectorArrayList[0].X, sectorArrayList[0].Y);
                        System.Windows.Point b = System.Windows.Input.Mouse.GetPosition(canvas);
                        // The radius is the distance from the centre a to the cursor b. With a =
                        // (0,0) and the cursor at (6,8), r = 10.
                        double r = System.Math.Sqrt(System.Math.Pow(a.X - b.X, 2) + System.Math.Pow(a.Y - b.Y, 2));
                        // Slope of the ray from the centre a through the second stored point. It
                        // is used to move that point along the same ray to the cursor's radius r.
                        // A vertical ray has an infinite slope; c is then r straight above or
                        // below a.
                        var slope = (a.Y - sectorArrayList[1].Y) / (a.X - sectorArrayList[1].X);
                        // These two flags record which side of a, vertically and horizontally, the
                        // stored point lies on. A candidate c that ends up on the other side is
                        // taken as the wrong root of the circle-line intersection.
                        var storedAbove = a.Y > sectorArrayList[1].Y;
                        var storedLeft = a.X > sectorArrayList[1].X;
                        // This is the first intersection of the line through a with the circle of
                        // radius r, taking the positive x root. Example: a = (0,0), stored point
                        // (3,4), r = 10. The slope is 4/3 and c.X = √(100 / (25/9)) = 6.
                        System.Windows.Point c = new System.Windows.Point()
                        {
                            X = a.X + System.Math.Sqrt(r * r / (slope * slope + 1)),
                        };
                        // c.Y follows from the line equation y = a.Y + slope·(x − a.X). The
                        // example gives c = (6,8). When the slope is infinite, the line term is
                        // skipped and c is placed straight up or down by r. On the screen, y grows
                        // downward.
                        c.Y = double.IsInfinity(slope) ? (storedAbove ? a.Y - r : a.Y + r) : a.Y - a.X * slope + slope * c.X;
                        // If c landed on the opposite side of a from the stored point, the other
                        // root is used. With a stored point of (-3,-4), the first guess (6,8)
                        // fails both tests and is replaced by (-6,-8).
                        if (a.Y > c.Y != storedAbove || a.X > c.X != storedLeft)
                        {
                            c.X = a.X - System.Math.Sqrt(r * r / (slope * slope + 1));
                            c.Y = double.IsInfinity(slope) ? (storedAbove ? a.Y + r : a.Y - r) : a.Y - a.X * slope + slope * c.X;
                        }
                        // The Geometry type converter parses path mini-language strings: M moves
                        // to a point, A draws an arc with radii r,r, rotation 0, large-arc flag
                        // and sweep flag, L draws a line, and Z closes the figure.
                        System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry));
                        System.Windows.Media.GeometryGroup shape = new System.Windows.Media.GeometryGroup();
                        // Until the end point is fixed, both sectors from c to b are outlined, the
                        // small-arc one and the large-arc one. The sign of CrossProduct picks the sweep
                        // flags so that the two figures match each other.
                        if (CrossProduct(a, c, b) > 0)
                        {
                            shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 0 1 " + b.X.ToString() + "," + b.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + "ZM " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 0 " + b.X.ToString() + "," + b.Y.ToString() + "L" + a.X.ToString() + " , " + a.Y.ToString() + " ZM " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 0 " + b.X.ToString() + "," + b.Y.ToString() + "L" + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                        }
                        else
                        {
                            shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 0 0 " + b.X.ToString() + "," + b.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + "ZM " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 1 " + b.X.ToString() + "," + b.Y.ToString() + "L" + a.X.ToString() + " , " + a.Y.ToString() + " ZM " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 1 " + b.X.ToString() + "," + b.Y.ToString() + "L" + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                        }
                        // Overwrite the stored second point with c, so it always lies on the
                        // circle of the current radius. The third step reads its radius back from
                        // this point. With the cursor on the centre (r = 0) c is the centre itself
                        // and carries no ray, so the stored point is kept.
                        if (r > 0) sectorArrayList[1] = c;
                        canvas.Children.Remove(RealTimePath);
                        // RealTimePath is reused here by replacing its Data rather than assigning
                        // a new Path. So this step needs RealTimePath to already refer to a Path
                        // object.
                        RealTimePath.Data = shape;
                        RealTimePath.Fill = FillColor;
                        RealTimePath.Opacity = Transparency;
                        canvas.Children.Add(RealTimePath);
                    }
                    else if (sectorArrayList.Count == 3)
                    {
                        // In the third step, sectorArrayList holds the centre a, the start point c
                        // on the circle and the end point b. The radius is read back from c, which
                        // step two placed at the chosen radius.
                        System.Windows.Point a = sectorArrayList[0];
                        System.Windows.Point c = sectorArrayList[1];
                        System.Windows.Point b = sectorArrayList[2];
                        System.Windows.Point m = System.Windows.Input.Mouse.GetPosition(canvas);
                        double r = System.Math.Sqrt(System.Math.Pow(a.X - c.X, 2) + System.Math.Pow(a.Y - c.Y, 2));
                        System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry));
                        System.Windows.Media.GeometryGroup shape = new System.Windows.Media.GeometryGroup();
                        // The sign of CrossProduct(a, c, b) sets the sweep flag, 1 or 0, for the
                        // small arc. The inner test then checks whether the cursor m lies inside
                        // the angle from c to b.
                        if (CrossProduct(a, c, b) > 0)
                        {
                            // The cursor picks the sector. Only when m lies between c and b on the
                            // side given by CrossProduct is the small arc (large-arc flag 0) drawn.
                            // Otherwise the complementary large arc is drawn between the same two
                            // points.
                            if (CrossProduct(a, c, m) > 0 && CrossProduct(a, b, m) < 0)
                            {
                                shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 0 1 " + b.X.ToString() + "," + b.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                            }
                            else
                            {
                                shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 0 " + b.X.ToString() + "," + b.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                            }
                        }
                        else
                        {
                            // This is the mirror of the branch above with the signs reversed.
                            // Sweep flag 0 is used for the small arc and 1 for the large one.
                            if (CrossProduct(a, c, m) < 0 && CrossProduct(a, b, m) > 0)
                            {
                                shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 0 0 " + b.X.ToString() + "," + b.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                            }
                            else
                            {
                                shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 1 " + b.X.ToString() + "," + b.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                            }
                        }
                        canvas.Children.Remove(RealTimePath);
                        RealTimePath.Data = shape;
                        RealTimePath.Fill = FillColor;
                        RealTimePath.Opacity = Transparency;
                        canvas.Children.Add(RealTimePath);
                    }

                    break;

                // CancelSector follows the same three steps and the same geometry as Sector. The
                // one difference is in step three, where the stored points are named b (start) and
                // c (end). The radius is therefore measured to sectorArrayList[1] in both
                // operations.
                case IXRALIN.ViewModel.Common.Operation.CancelSector:
                    {
                        if (sectorArrayList.Count == 1)
                        {
                            canvas.Children.Remove(RealTimePath);
                            RealTimePath = DrawLine(sectorArrayList[0], System.Windows.Input.Mouse.GetPosition(canvas));
                            canvas.Children.Add(RealTimePath);
                        }
                        else if (sectorArrayList.Count == 2)
                        {
                            System.Windows.Point a = new System.Windows.Point(sectorArrayList[0].X, sectorArrayList[0].Y);
                            System.Windows.Point b = System.Windows.Input.Mouse.GetPosition(canvas);
                            double r = System.Math.Sqrt(System.Math.Pow(a.X - b.X, 2) + System.Math.Pow(a.Y - b.Y, 2));
                            var slope = (a.Y - sectorArrayList[1].Y) / (a.X - sectorArrayList[1].X);
                            var storedAbove = a.Y > sectorArrayList[1].Y;
                            var storedLeft = a.X > sectorArrayList[1].X;
                            System.Windows.Point c = new System.Windows.Point()
                            {
                                X = a.X + System.Math.Sqrt(r * r / (slope * slope + 1)),
                            };
                            c.Y = double.IsInfinity(slope) ? (storedAbove ? a.Y - r : a.Y + r) : a.Y - a.X * slope + slope * c.X;
                            if (a.Y > c.Y != storedAbove || a.X > c.X != storedLeft)
                            {
                                c.X = a.X - System.Math.Sqrt(r * r / (slope * slope + 1));
                                c.Y = double.IsInfinity(slope) ? (storedAbove ? a.Y + r : a.Y - r) : a.Y - a.X * slope + slope * c.X;
                            }
                            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry));
                            System.Windows.Media.GeometryGroup shape = new System.Windows.Media.GeometryGroup();
                            if (CrossProduct(a, c, b) > 0)
                            {
                                shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 0 1 " + b.X.ToString() + "," + b.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + "ZM " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 0 " + b.X.ToString() + "," + b.Y.ToString() + "L" + a.X.ToString() + " , " + a.Y.ToString() + " ZM " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 0 " + b.X.ToString() + "," + b.Y.ToString() + "L" + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                            }
                            else
                            {
                                shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 0 0 " + b.X.ToString() + "," + b.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + "ZM " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 1 " + b.X.ToString() + "," + b.Y.ToString() + "L" + a.X.ToString() + " , " + a.Y.ToString() + " ZM " + c.X.ToString() + "," + c.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 1 " + b.X.ToString() + "," + b.Y.ToString() + "L" + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                            }
                            if (r > 0) sectorArrayList[1] = c;
                            canvas.Children.Remove(RealTimePath);
                            RealTimePath.Data = shape;
                            RealTimePath.Fill = FillColor;
                            RealTimePath.Opacity = Transparency;
                            canvas.Children.Add(RealTimePath);
                        }
                        else if (sectorArrayList.Count == 3)
                        {
                            System.Windows.Point a = sectorArrayList[0];
                            System.Windows.Point b = sectorArrayList[1];
                            System.Windows.Point c = sectorArrayList[2];
                            System.Windows.Point m = System.Windows.Input.Mouse.GetPosition(canvas);
                            double r = System.Math.Sqrt(System.Math.Pow(a.X - b.X, 2) + System.Math.Pow(a.Y - b.Y, 2));
                            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry));
                            System.Windows.Media.GeometryGroup shape = new System.Windows.Media.GeometryGroup();
                            // The start and end roles are swapped compared with the Sector branch.
                            // CrossProduct is called with (a, b, …), and the arcs run from b to c.
                            if (CrossProduct(a, b, c) > 0)
                            {
                                if (CrossProduct(a, b, m) > 0 && CrossProduct(a, c, m) < 0)
                                {
                                    shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + b.X.ToString() + "," + b.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 0 1 " + c.X.ToString() + "," + c.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                                }
                                else
                                {
                                    shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + b.X.ToString() + "," + b.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 0 " + c.X.ToString() + "," + c.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                                }
                            }
                            else
                            {
                                if (CrossProduct(a, b, m) < 0 && CrossProduct(a, c, m) > 0)
                                {
                                    shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + b.X.ToString() + "," + b.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 0 0 " + c.X.ToString() + "," + c.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                                }
                                else
                                {
                                    shape.Children.Add((System.Windows.Media.Geometry)converter.ConvertFrom("M " + b.X.ToString() + "," + b.Y.ToString() + " A" + r.ToString() + "," + r.ToString() + " 0 1 1 " + c.X.ToString() + "," + c.Y.ToString() + " L " + a.X.ToString() + " , " + a.Y.ToString() + " Z"));
                                }
                            }

                            canvas.Children.Remove(RealTimePath);
                            RealTimePath.Data = shape;
                            RealTimePath.Fill = FillColor;
                            RealTimePath.Opacity = Transparency;
                            canvas.Children.Add(RealTimePath);
                        }
                        break;
                    }

                // The ruler draws into its own RulerPath, so it does not disturb RealTimePath. The
                // toolbar handlers remove it from the canvas when another tool is chosen.
                case IXRALIN.ViewModel.Common.Operation.Ruler:
                    if (enter > up)
                    {
                        lastpoint = System.Windows.Input.Mouse.GetPosition(canvas);
                        canvas.Children.Remove(RulerPath);
                        RulerPath = DrawLine(k, lastpoint);
                        canvas.Children.Add(RulerPath);
                        // The length and both axis deltas are scaled by 40 and rounded to two
                        // decimals. The deltas are absolute values. With k = (0,0) and the cursor
                        // at (3,4), the length is "200", DeltaX is "120" and DeltaY is "160".
                        MainVM.Deltalength = Round(System.Math.Sqrt((lastpoint.X - k.X) * (lastpoint.X - k.X) + (lastpoint.Y - k.Y) * (lastpoint.Y - k.Y)) * 40, 2).ToString(IXRALIN.Model.Setting.CULTUREINFO);
                        MainVM.DeltaX = Round(System.Math.Abs(lastpoint.X - k.X) * 40, 2).ToString(IXRALIN.Model.Setting.CULTUREINFO);
                        MainVM.DeltaY = Round(System.Math.Abs(lastpoint.Y - k.Y) * 40, 2).ToString(IXRALIN.Model.Setting.CULTUREINFO);
                    }

                    break;
            }
        }

        /// <summary>
        /// Undo moves the newest Revocation entry onto ReverseRevocation, then redraws everything
        /// from the entries that remain.
        /// </summary>
        private void Undo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The pending polygon vertices and the enter/up state are reset before the
            // empty-history check. So even with nothing to undo, any gesture in progress is
            // dropped.
            arrayList.Clear();
            if (enter > up)
            {
                up++;
            }
            // 0个撤回
            if (Revocation.Count == 0)
            {
                return;
            }

            ReverseRevocation.Add(Revocation[Revocation.Count - 1]);

            Revocation.RemoveAt(Revocation.Count - 1);
            // DrawRevocation receives the whole shortened list, so the canvas is rebuilt from
            // history rather than by removing one shape.
            DrawRevocation(Revocation);
            // The undo and redo icons are refreshed after both lists change, so their enabled
            // state follows the new counts.
            LightUndoRedoIcons();
        }

        /// <summary>
        /// Each tool button below follows the same pattern. It removes the ruler line, forgets
        /// collected polygon vertices, closes an open gesture by raising up once, then switches
        /// operation.
        /// </summary>
        private void Line_click(object sender, System.Windows.RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            // Raising up by one stops previews when enter leads up by exactly one. If enter leads
            // by more, a single increment does not close the gap.
            if (enter > up)
            {
                up++;
            }
            operation = IXRALIN.ViewModel.Common.Operation.Line;
        }

        private void Rectangular_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            if (enter > up)
            {
                up++;
            }
            operation = IXRALIN.ViewModel.Common.Operation.rectangular;
        }

        private void Circle_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            if (enter > up)
            {
                up++;
            }
            operation = IXRALIN.ViewModel.Common.Operation.circle;
        }

        /// <summary>
        /// Clears the currently selected region. It drops both of that region's paths from the
        /// canvas, puts empty Path objects in their slots, and records the clear as an undoable
        /// step.
        /// </summary>
        private void ClearZone_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            RulerPath = new System.Windows.Shapes.Path();
            arrayList.Clear();
            if (enter > up)
            {
                up++;
            }
            // area must be a valid index into both path arrays. It is also cast to DrawRegion for the
            // undo entry.
            int area = TheCurrentlySelectedArea;
            canvas.Children.Remove(OutOfAreaRegionPath[area]);
            canvas.Children.Remove(RegionPath[area]);
            OutOfAreaRegionPath[area] = new System.Windows.Shapes.Path();
            // An undo entry with a null figure is recorded only when the region had geometry, or
            // when history is empty. Clearing an already empty region with existing history
            // therefore adds nothing to undo.
            if (Revocation.Count == 0 || RegionPath[area].Data is object)
            {
                Revocation.Add(new IXRALIN.ViewModel.FigureAndColor((IXRALIN.ViewModel.Common.DrawRegion)area, null));
            }
            // The region slot gets a new empty Path after the Data check above, because that check
            // reads the old path.
            RegionPath[area] = new System.Windows.Shapes.Path();
            // Any new edit makes redo invalid, so ReverseRevocation is emptied.
            ReverseRevocation.Clear();
            LightUndoRedoIcons();
        }

        private void Polygon_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            canvas.Children.Remove(RulerPath);
            arrayList.Clear();
            if (enter > up)
            {
                up++;
            }
            operation = IXRALIN.ViewModel.Common.Operation.polygon;
        }

        /// <summary>
        /// Wheel zoom is centred on the cursor. Each notch multiplies or divides the scale by 1.08,
        /// so 1 becomes 1.08, then 1.1664.
        /// </summary>
        private void Img_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                // The zoom limits are checked before scaling. Zooming out stops once ScaleX is at
                // or below 0.32, and zooming in stops at 20 or above. The last step can therefore
                // go slightly past either bound.
                if (e.Delta < 0)
                {
                    if (mScaleTf.ScaleX <= 0.32)
                    {
                        return;
                    }
                }
                else if (e.Delta > 0)
                {
                    if (mScaleTf.ScaleX >= 20)
                    {
                        return;
                    }
                }
                System.Windows.Point point = e.GetPosition(canvas);
                double originalX = point.X;
                double originalY = point.Y;
                // The cursor is remapped into the canvas's unrotated axes for the three
                // right-angle rotations. Any other angle leaves it as measured.
                if (rotateTransform.Angle == 90d)
                {
                    point.X = canvas.ActualHeight - point.Y;
                    point.Y = originalX;
                }
                else if (rotateTransform.Angle == 180d)
                {
                    point.X = canvas.ActualWidth - point.X;
                    point.Y = canvas.ActualHeight - point.Y;
                }
                else if (rotateTransform.Angle == 270d)
                {
                    point.X = originalY;
                    point.Y = canvas.ActualWidth - originalX;
                }
                // The inverse of the full render transform gives the pre-transform point. The
                // offset between the two points, times the current scale, becomes the translation,
                // and the scale centre is set to the cursor.
                System.Windows.Point p = canvas.RenderTransform.Inverse.Transform(point);
                mTranslateTf.X = (point.X - p.X) * mScaleTf.ScaleX;
                mTranslateTf.Y = (point.Y - p.Y) * mScaleTf.ScaleY;
                mScaleTf.CenterX = point.X;
                mScaleTf.CenterY = point.Y;

                if (e.Delta > 0)
                {
                    mScaleTf.ScaleX *= 1.08;
                    mScaleTf.ScaleY *= 1.08;
                }
                else
                {
                    mScaleTf.ScaleX /= 1.08;
                    mScaleTf.ScaleY /= 1.08;
                }
                multiple.Text = Round(mScaleTf.ScaleX, 2).ToString(IXRALIN.Model.Setting.CULTUREINFO);
                // The stroke width is scaled inversely with zoom so lines keep about the same
                // on-screen thickness. At scale 2, _BorderThickness is 0.05 and strokes are 0.25.
                _BorderThickness = 0.1 / mScaleTf.ScaleX;

                // The canvas is emptied and rebuilt in a fixed order: the coordinate system, then
                // each region with its out-of-area path, then the real-time region, ruler and
                // anomaly paths. The new stroke widths are applied along the way.
                canvas.Children.Clear();
                CoordinateSystemDrawing();
                RulerPath.StrokeThickness = _BorderThickness * 5;
                for (int i = 0; i < RegionPath.Length; i++)
                {
                    RegionPath[i].StrokeThickness = _BorderThickness * 5;
                    canvas.Children.Add(RegionPath[i]);
                    canvas.Children.Add(OutOfAreaRegionPath[i]);
                }
                RealTimeRegionPath.StrokeThickness = _BorderThickness * 5;
                AnomalyPath.StrokeThickness = _BorderThickness * 5;
                // RealTimeRegionPath is inserted at a fixed index. This requires that many
                // children to already be on the canvas from the adds above, so changing what
                // CoordinateSystemDrawing or the loop adds affects this call.
                canvas.Children.Insert(223, RealTimeRegionPath);
                canvas.Children.Add(RulerPath);
                canvas.Children.Add(AnomalyPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// For the mobile (pan) operation only, the press position is recorded in border
        /// coordinates as the starting point for drag deltas.
        /// </summary>
        private void Img_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (operation == IXRALIN.ViewModel.Common.Operation.mobile)
            {
                oldPt = e.GetPosition(border);
                return;
            }
        }

        /// <summary>
        /// On release, the cursor is reset and oldPt is updated whatever the operation, so the next
        /// drag starts from the release point.
        /// </summary>
        private void Img_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            border.Cursor = System.Windows.Input.Cursors.Arrow;
            oldPt = e.GetPosition(border);
            return;
        }

        /// <summary>
        /// Panning applies only while the left button is held in the mobile operation. The cursor
        /// shows a move icon during the drag.
        /// </summary>
        private void Img_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && operation == IXRALIN.ViewModel.Common.Operation.mobile)
            {
                border.Cursor = System.Windows.Input.Cursors.SizeAll;
                System.Windows.Point nowPt = e.GetPosition(border);
                // Only the change since the last event is added to the translation, and oldPt then
                // moves to the current point. This keeps the pan incremental and stops movement
                // from accumulating twice.
                mTranslateTf.X += nowPt.X - oldPt.X;
                mTranslateTf.Y += nowPt.Y - oldPt.Y;
                oldPt = nowPt;
            }
        }
    }
}

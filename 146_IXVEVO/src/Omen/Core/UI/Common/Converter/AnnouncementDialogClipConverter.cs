/*
 * Builds the clip outline of an announcement dialog: a rounded rectangle inset 11 pixels from each
 * edge, with a small triangular pointer sticking out of one side. The multi-binding supplies the
 * rendered height as a double and an AnnouncementDialogItem. The item's Size fixes the width, and
 * its Position picks the side and the point along it where the pointer sits. The path is traced
 * clockwise from the top of the left edge, and each case inserts the pointer between the segments
 * of the side it belongs to. ConvertBack returns null.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class AnnouncementDialogClipConverter: IMultiValueConverter
    {
        /// <summary>
        /// Corner radius for every corner arc. Each arc runs 8 pixels across and 8 down, for
        /// example from (11,19) to (19,11), so this size makes it a quarter circle.
        /// </summary>
        private Size _circleSize = new Size(8, 8);
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With no height yet, no clip is produced.
            if(values == null || values[0] == null)
            {
                return null;
            }

            // values[0] must be a boxed double and values[1] an AnnouncementDialogItem, or these
            // casts throw.
            var actualHeight = (double)values[0];
            var displayItem = (AnnouncementDialogItem)values[1];
            // A zero height, as before layout, gives no clip instead of a degenerate shape.
            if(actualHeight == 0)
            {
                return null;
            }
            // 422 is used for any Size other than Normal (325) or Smaller (222). The height is not
            // fixed and follows the binding.
            var width = 422.0;
            var centerPos = 0.0;

            if(displayItem.Size == AnnouncementDialogSize.Normal)
            {
                width = 325.0;
            }
            else if(displayItem.Size == AnnouncementDialogSize.Smaller)
            {
                width = 222.0;
            }

            // These are the corner arc end points: p1 ends the top-left arc, p2 the top-right, p4
            // the bottom-right and p3 the bottom-left. The straight edges lie at x = 11 and x =
            // width - 11, and at y = 11 and y = actualHeight - 11. Example: width 325 and height
            // 200 give p2 (314,19), p3 (11,179) and p4 (306,189).
            var p1 = new Point(19, 11);
            var p2 = new Point(width - 11, 19);
            var p3 = new Point(11, actualHeight - 21);
            var p4 = new Point(width - 19, actualHeight - 11);
            PathGeometry geometry = new PathGeometry();
            var figure = new PathFigure();
            // The path starts at the top of the left edge, and the final line returns here.
            figure.StartPoint = new Point(11, 19);
            figure.Segments.Add(new ArcSegment() { Point = p1, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
            // Top and bottom pointers sit at a quarter, half or three quarters of the width, and
            // left and right pointers at those fractions of the height. Each pointer is 14 pixels
            // wide at its base on the edge line. A Position outside the cases below adds nothing
            // here, leaving only the first arc and the closing line.
            switch (displayItem.Position)
            {
                case AnnouncementDialogPosition.TopLeft:
                    centerPos = width * 0.25;
                    // Pointer on the top edge, drawn left to right, with its base at y = 11 and
                    // its tip at y = 0. Example: TopLeft with width 422 gives centerPos 105.5 and
                    // the points (98.5,11), (105.5,0) and (112.5,11).
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(centerPos - 7, 11), new Point(centerPos, 0), new Point(centerPos + 7, 11) }
                    });
                    // This runs the rest of the top edge to where the top-right arc starts, then
                    // traces the right edge, the bottom edge and the bottom-left corner.
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    break;
                // Same outline as TopLeft with the pointer at mid-width, for example at 162.5 for
                // the Normal width of 325.
                case AnnouncementDialogPosition.TopCenter:
                    centerPos = width * 0.5;
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(centerPos - 7, 11), new Point(centerPos, 0), new Point(centerPos + 7, 11) }
                    });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    break;
                // Same outline with the pointer three quarters across, for example at 166.5 for
                // the Smaller width of 222.
                case AnnouncementDialogPosition.TopRight:
                    centerPos = width * 0.75;
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(centerPos - 7, 11), new Point(centerPos, 0), new Point(centerPos + 7, 11) }
                    });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    break;
                // Bottom pointers are inserted after the bottom-right arc, because the bottom edge
                // is traced from right to left.
                case AnnouncementDialogPosition.BottomLeft:
                    centerPos = width * 0.25;
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    // The base is on y = actualHeight - 11 and the tip at actualHeight - 2, so the
                    // pointer reaches down 9 pixels and stops 2 short of the bounds. The points go
                    // right to left to follow the path direction.
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(centerPos + 7, p4.Y), new Point(centerPos, actualHeight - 2), new Point(centerPos - 7, p4.Y)}
                    });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    break;
                // Pointer at mid-width on the bottom edge.
                case AnnouncementDialogPosition.BottomCenter:
                    centerPos = width * 0.5;
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(centerPos + 7, p4.Y), new Point(centerPos, actualHeight - 2), new Point(centerPos - 7, p4.Y) }
                    });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    break;
                // Pointer three quarters across the bottom edge.
                case AnnouncementDialogPosition.BottomRight:
                    centerPos = width * 0.75;
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(centerPos + 7, p4.Y), new Point(centerPos, actualHeight - 2), new Point(centerPos - 7, p4.Y) }
                    });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    break;
                // Left pointers come last, after the bottom-left arc, because the left edge is
                // traced upward into the closing line.
                case AnnouncementDialogPosition.LeftTop:
                    centerPos = actualHeight * 0.25;
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    // The tip is at x = 0 and the base on x = 11, with the points ordered bottom
                    // to top. Example: height 200 gives centerPos 50 and the points (11,57),
                    // (0,50) and (11,43).
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(11, centerPos + 7), new Point(0, centerPos), new Point(11, centerPos - 7) }
                    });
                    break;
                // Pointer at mid-height, for example at 100 for a height of 200.
                case AnnouncementDialogPosition.LeftMiddle:
                    centerPos = actualHeight * 0.5;
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(11, centerPos + 7), new Point(0, centerPos), new Point(11, centerPos - 7) }
                    });
                    break;
                // Pointer three quarters down the left edge.
                case AnnouncementDialogPosition.LeftBottom:
                    centerPos = actualHeight * 0.75;
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(11, centerPos + 7), new Point(0, centerPos), new Point(11, centerPos - 7) }
                    });
                    break;
                // Right pointers go between the top-right arc and the run down the right edge.
                case AnnouncementDialogPosition.RightTop:
                    centerPos = actualHeight * 0.25;
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    // The base is on x = width - 11 and the tip at width - 1, with the points
                    // ordered top to bottom because the right edge is traced downward.
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(p2.X, centerPos - 7), new Point(width - 1, centerPos), new Point(p2.X, centerPos + 7)}
                    });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });

                    break;
                // Pointer at mid-height of the right edge.
                case AnnouncementDialogPosition.RightMiddle:
                    centerPos = actualHeight * 0.5;
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(p2.X, centerPos - 7), new Point(width - 1, centerPos), new Point(p2.X, centerPos + 7) }
                    });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    break;
                // Pointer three quarters down the right edge.
                case AnnouncementDialogPosition.RightBottom:
                    centerPos = actualHeight * 0.75;
                    figure.Segments.Add(new LineSegment() { Point = new Point(p4.X, 11) });
                    figure.Segments.Add(new ArcSegment() { Point = p2, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new PolyLineSegment()
                    {
                        Points = new PointCollection { new Point(p2.X, centerPos - 7), new Point(width - 1, centerPos), new Point(p2.X, centerPos + 7) }
                    });
                    figure.Segments.Add(new LineSegment() { Point = new Point(p2.X, p3.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p4, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    figure.Segments.Add(new LineSegment() { Point = new Point(19, p4.Y) });
                    figure.Segments.Add(new ArcSegment() { Point = p3, Size = _circleSize, SweepDirection = SweepDirection.Clockwise });
                    break;
            }
            // Closes the left edge back to the start point (11,19), after any left pointer.
            figure.Segments.Add(new LineSegment() { Point = new Point(11, 19) });
            geometry.Figures.Add(figure);
            return geometry;
        }
        /// <summary>
        /// Converting a geometry back is not supported and yields null.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}

/*
 * Turns a PieChart's segment list into WPF shapes on the chart's own panel, one filled Path and
 * one percentage TextBlock per segment. LayoutChart clears the panel and walks the segments
 * clockwise from the top, passing each its start and end angle. LayoutSegment builds the wedge or
 * doughnut slice from points given by GetCircumferencePoint. It also places the label and wires a
 * hover animation that pulls the slice and label outward. Segments with a MediaElement get a
 * looping video fill through OnMediaEnded, with the element itself kept in the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Charts
{
    internal class PieLayoutManager
    {
        private readonly PieChart pieChart;

        internal PieLayoutManager(PieChart targetPieChart)
        {
            if (targetPieChart == null) throw new ArgumentNullException("targetPieChart");

            this.pieChart = targetPieChart;
        }

        /// <summary>
        /// Rebuilds every child from scratch, so it can be called again after segments or chart
        /// settings change.
        /// </summary>
        internal void LayoutChart()
        {
            // The extra 0.1° leaves room for rounding when percentages that sum to 100 are turned
            // into degrees.
            if (Math.Abs(this.pieChart.Segments.TotalDegrees) > 360.1) throw new InvalidOperationException("Total Degrees for PieChart cannot be greater than 360°");

            this.pieChart.Children.Clear();

            // On screen -90° is straight up from the center, so the first segment begins at the
            // top.
            double startAngle = -90;

            foreach (PieSegment segment in this.pieChart.Segments)
            {
                // The end is held just short of 270° (-90 + 360) so a full-circle segment's arc
                // never ends on its own start point. For example, 90° then 270° gives ends of 0
                // and 269.999.
                double endAngle = Math.Min(startAngle + segment.Degrees, 269.999);

                LayoutSegment(startAngle, endAngle, segment);

                startAngle = endAngle;
            }

        }

        /// <summary>
        /// Adds the segment's outline and its label to the chart, in that order. The outline runs
        /// from rad1 on the outer edge to rad2, which is the inner edge for a doughnut or the
        /// center for a wedge. A doughnut adds an inner arc to rad3, then the outline goes straight
        /// to rad4 and takes the outer arc back to rad1.
        /// </summary>
        private void LayoutSegment(double startAngle, double endAngle, PieSegment segment)
        {
            if (segment == null) throw new ArgumentNullException("segment");

            var r = this.pieChart.Radius;
            // Inner radius for doughnuts: with Radius 100 and GapScale 0 it is 25, with GapScale
            // 0.5 it is 50.
            var ri = r * (this.pieChart.GapScale == 0 ? 0.25 : this.pieChart.GapScale);

            var rad1 = GetCircumferencePoint(startAngle, r);
            var rad2 = this.pieChart.IsDoughnut ? GetCircumferencePoint(startAngle, ri) : this.pieChart.Center;
            var rad3 = GetCircumferencePoint(endAngle, ri);
            var rad4 = GetCircumferencePoint(endAngle, r);

            // Both arcs need this flag once the span passes 180°, e.g. a 200° segment; otherwise
            // the short way round would be drawn.
            bool isLarge = Math.Abs(endAngle - startAngle) > 180;

            var segmentData = new PathSegmentCollection
                                  {
                                      new LineSegment { Point = rad2 }
                                  };

            if (this.pieChart.IsDoughnut)
            {
                segmentData.Add(
                    new ArcSegment
                        {
                            Size = new Size(ri, ri),
                            Point = rad3,
                            SweepDirection = SweepDirection.Clockwise,
                            IsLargeArc = isLarge
                        });
            }

            segmentData.Add(
                new LineSegment
                    {
                        Point = rad4
                    });

            // Angles grow clockwise on screen, so the outer arc returns from the end angle to the
            // start counterclockwise.
            segmentData.Add(
                new ArcSegment
                    {
                        Size = new Size(r, r),
                        Point = rad1,
                        SweepDirection = SweepDirection.Counterclockwise,
                        IsLargeArc = isLarge
                    });

            var segmentPath = new Path
                                  {
                                      StrokeLineJoin = PenLineJoin.Round,
                                      Stroke = this.pieChart.Stroke,
                                      StrokeThickness = this.pieChart.StrokeThickness,
                                      Data = new PathGeometry
                                                 {
                                                     Figures =
                                                         new PathFigureCollection
                                                             {
                                                                 new PathFigure
                                                                     {
                                                                         IsClosed = true,
                                                                         StartPoint = rad1,
                                                                         Segments = segmentData
                                                                     }
                                                             }
                                                 }
                                  };

            if (segment.MediaElement != null)
            {
                // Each layout runs this again: the handler is removed first, so it stays on once.
                segment.MediaElement.MediaEnded -= OnMediaEnded;
                segment.MediaElement.MediaEnded += OnMediaEnded;

                // Keeps the element in Children only once, even when several segments share it.
                if (!this.pieChart.Children.Contains(segment.MediaElement))
                {
                    this.pieChart.Children.Add(segment.MediaElement);
                }

                // When MediaElement is set, Foreground must be a VisualBrush, because the cast
                // gives null for any other brush.
                var videoBrush = segment.Foreground as VisualBrush;
                videoBrush.Visual = segment.MediaElement;
                segmentPath.Fill = videoBrush;
            }
            else
            {
                segmentPath.Fill = segment.Foreground;
            }

            // A 90° segment shows "25%". A segment of 120° shows "33.33%", since the format keeps
            // at most two decimals.
            var segmentLabel = new TextBlock
                                   {
                                       Text = string.Format("{0:0.##}%", segment.Percentage),
                                       FontSize = this.pieChart.FontSize,
                                       Visibility = this.pieChart.LabelVisibility,
                                       Foreground = this.pieChart.LabelStroke
                                   };

            // The label and the hover pull-out both use this bisecting angle, e.g. -45° for a
            // segment from -90° to 0°.
            var midAngle = startAngle + ((endAngle - startAngle) / 2);

            // With Radius 100, inside labels sit 65 from the center and outside ones 125.
            var radInner = this.pieChart.Radius * 0.65;
            var radOuter = this.pieChart.Radius * 1.25;

            var midRad = GetCircumferencePoint(midAngle, this.pieChart.LabelLocation == Location.Inside ? radInner : radOuter);

            // The new label has no ActualWidth or ActualHeight yet: measure it to center it.
            segmentLabel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            segmentLabel.SetValue(Canvas.LeftProperty, midRad.X - (segmentLabel.DesiredSize.Width / 2));
            segmentLabel.SetValue(Canvas.TopProperty, midRad.Y - (segmentLabel.DesiredSize.Height / 2));
            
            // The handler is a local function so it captures this segment's path, label and mid
            // angle.
            segmentPath.MouseEnter += OnSegmentMouseEnter;

            this.pieChart.Children.Add(segmentPath);
            this.pieChart.Children.Add(segmentLabel);

            void OnSegmentMouseEnter(object sender, MouseEventArgs e)
            {
                // IsAnimating blocks a second pull-out until the storyboard's Completed handler
                // clears it.
                if (segment.IsAnimating) return;

                segment.IsAnimating = true;

                // A point 20 units from the center along the mid angle; minus the center it gives
                // the offset. At midAngle 0 that is (20, 0).
                var pullOutPoint = GetCircumferencePoint(midAngle, 20);
                var pullOutVec = new Point(pullOutPoint.X - this.pieChart.Center.X, pullOutPoint.Y - this.pieChart.Center.Y);

                var translateTransform = new TranslateTransform();

                // One transform shared by path and label makes them move together.
                segmentPath.RenderTransform = translateTransform;
                segmentLabel.RenderTransform = translateTransform;
                // The keyframes reach the offset at 0.3 s and then hold until 3 s.
                // FillBehavior.Stop then drops the animated values, so the slice snaps back in
                // place.
                var duration = new Duration(TimeSpan.FromSeconds(3));

                var animationX = new DoubleAnimationUsingKeyFrames
                {
                    KeyFrames =
                    {
                        new LinearDoubleKeyFrame
                            {
                                KeyTime = TimeSpan.FromSeconds(0.3),
                                Value = pullOutVec.X
                            }
                    },
                    Duration = duration
                };

                var animationY = new DoubleAnimationUsingKeyFrames
                {
                    KeyFrames =
                    {
                        new LinearDoubleKeyFrame
                            {
                                KeyTime = TimeSpan.FromSeconds(0.3),
                                Value = pullOutVec.Y
                            }
                    },
                    Duration = duration
                };

                var storyboard = new Storyboard { FillBehavior = FillBehavior.Stop };

                storyboard.Children.Add(animationX);
                storyboard.Children.Add(animationY);

                Storyboard.SetTarget(animationX, translateTransform);
                Storyboard.SetTarget(animationY, translateTransform);

                Storyboard.SetTargetProperty(animationX, new PropertyPath("(TranslateTransform.X)"));
                Storyboard.SetTargetProperty(animationY, new PropertyPath("(TranslateTransform.Y)"));
                // Runs after the 3 s storyboard, allowing the next hover to animate again.
                storyboard.Completed += (_, _) => { segment.IsAnimating = false; };

                storyboard.Begin();
            }
        }

        /// <summary>
        /// Restarting from zero on MediaEnded makes segment video fills loop.
        /// </summary>
        private static void OnMediaEnded(object sender, RoutedEventArgs e)
        {
            var mediaElement = (MediaElement)sender;
            mediaElement.Position = TimeSpan.Zero;
            mediaElement.Play();
        }

        /// <summary>
        /// Since WPF's y axis points down, growing angles turn clockwise. With center (150, 150),
        /// angle -90 and radius 100 give (150, 50).
        /// </summary>
        private Point GetCircumferencePoint(double angle, double radius)
        {
            // Converts degrees to radians.
            var theta = (Math.PI / 180) * angle;

            var x = this.pieChart.Center.X + (radius * Math.Cos(theta));
            var y = this.pieChart.Center.Y + (radius * Math.Sin(theta));

            return new Point(x, y);
        }
    }
}

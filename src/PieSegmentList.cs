/*
 * Holds the pie's segment data. The list sums degrees for the layout's 360° check. Each segment
 * keeps its size in degrees, with Percentage as a view of it. It also keeps its fill and an
 * optional video element. The IsAnimating flag is set and cleared by the hover animation.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Controls;

namespace Charts
{
    public class PieSegmentList : ObservableCollection<PieSegment>
    {
        /// <summary>
        /// Recomputed on each read; an empty list gives 0.
        /// </summary>
        public double TotalDegrees { get { return this.Sum(x => x.Degrees); } }
    }

    public class PieSegment
    {
        private double degrees;
        private Brush foreground;
        private MediaElement mediaElement;
        private bool isAnimating;

        /// <summary>
        /// Degrees / 360 × 100, so 90° reads as 25. The setter takes the absolute value, so both 25
        /// and -25 store 90°.
        /// </summary>
        public double Percentage
        {
            get { return (this.Degrees / 360) * 100; }
            set { this.Degrees = 360 * (Math.Abs(value) / 100); }
        }

        public double Degrees
        {
            get { return this.degrees; }
            set { this.degrees = value; }
        }

        public Brush Foreground
        {
            get { return this.foreground; }
            set { this.foreground = value; }
        }

        public MediaElement MediaElement
        {
            get { return this.mediaElement; }
            set { this.mediaElement = value; }
        }

        public bool IsAnimating
        {
            get { return this.isAnimating; }
            set { this.isAnimating = value; }
        }
    }
}

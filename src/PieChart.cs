/*
 * A Canvas control that draws a pie or doughnut from a list of segments and a set of dependency
 * properties for size, position, stroke, font size and labels. Each property registered here
 * shares one change callback, and the segment list's change event is wired to the same call. Any
 * edit to either therefore reaches the layout manager as a parameterless LayoutChart call. The
 * layout manager is built around this chart in the constructor, and the chart itself only stores
 * the values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Charts
{
    public class PieChart : Canvas
    {
        /// <summary>
        /// The numeric and point defaults are zero, so a chart with Radius, Center and
        /// StrokeThickness left unset starts with radius 0 at the origin and zero stroke width.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(PieChart), new PropertyMetadata(0.0, OnLayoutPropertyChanged));

        public static readonly DependencyProperty GapScaleProperty =
            DependencyProperty.Register("GapScale", typeof(double), typeof(PieChart), new PropertyMetadata(0.0, OnLayoutPropertyChanged));

        public static readonly DependencyProperty IsDoughnutProperty =
            DependencyProperty.Register("IsDoughnut", typeof(bool), typeof(PieChart), new PropertyMetadata(false, OnLayoutPropertyChanged));

        public static readonly DependencyProperty CenterProperty =
            DependencyProperty.Register("Center", typeof(Point), typeof(PieChart), new PropertyMetadata(default(Point), OnLayoutPropertyChanged));

        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(PieChart), new PropertyMetadata(null, OnLayoutPropertyChanged));

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(PieChart), new PropertyMetadata(0.0, OnLayoutPropertyChanged));

        /// <summary>
        /// FontSize joins TextElement's existing font-size property through AddOwner instead of
        /// registering a new one; the metadata given here only attaches the relayout callback for
        /// this type.
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty =
            TextElement.FontSizeProperty.AddOwner(typeof(PieChart), new FrameworkPropertyMetadata(OnLayoutPropertyChanged));

        public static readonly DependencyProperty LabelVisibilityProperty =
            DependencyProperty.Register("LabelVisibility", typeof(Visibility), typeof(PieChart), new PropertyMetadata(Visibility.Visible, OnLayoutPropertyChanged));

        public static readonly DependencyProperty LabelStrokeProperty =
            DependencyProperty.Register("LabelStroke", typeof(Brush), typeof(PieChart), new PropertyMetadata(Brushes.Black, OnLayoutPropertyChanged));

        public static readonly DependencyProperty LabelLocationProperty =
            DependencyProperty.Register("LabelLocation", typeof(Location), typeof(PieChart), new PropertyMetadata(Location.Outside, OnLayoutPropertyChanged));

        /// <summary>
        /// Created with the field and never replaced, so the handler attached in the constructor
        /// stays on the list that Segments hands out; callers change the chart by editing this list
        /// in place.
        /// </summary>
        private readonly PieSegmentList segments = new PieSegmentList();
        private readonly PieLayoutManager layoutManager;

        public PieChart()
        {
            // Set before the collection handler is attached; both that handler and
            // OnLayoutPropertyChanged call through this field.
            this.layoutManager = new PieLayoutManager(this);
            // Every collection change triggers its own relayout, so the example's three Add calls
            // lay the chart out three times, once for each new segment count.
            this.segments.CollectionChanged += (sender, e) => this.layoutManager.LayoutChart();
        }

        public PieSegmentList Segments
        {
            get { return this.segments; }
        }

        public double Radius
        {
            get { return (double)this.GetValue(RadiusProperty); }
            set { this.SetValue(RadiusProperty, value); }
        }

        public double GapScale
        {
            get { return (double)this.GetValue(GapScaleProperty); }
            set { this.SetValue(GapScaleProperty, value); }
        }

        public bool IsDoughnut
        {
            get { return (bool)this.GetValue(IsDoughnutProperty); }
            set { this.SetValue(IsDoughnutProperty, value); }
        }

        public Point Center
        {
            get { return (Point)this.GetValue(CenterProperty); }
            set { this.SetValue(CenterProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)this.GetValue(StrokeProperty); }
            set { this.SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)this.GetValue(StrokeThicknessProperty); }
            set { this.SetValue(StrokeThicknessProperty, value); }
        }

        public double FontSize
        {
            get { return (double)this.GetValue(FontSizeProperty); }
            set { this.SetValue(FontSizeProperty, value); }
        }

        public Visibility LabelVisibility
        {
            get { return (Visibility)this.GetValue(LabelVisibilityProperty); }
            set { this.SetValue(LabelVisibilityProperty, value); }
        }

        public Brush LabelStroke
        {
            get { return (Brush)this.GetValue(LabelStrokeProperty); }
            set { this.SetValue(LabelStrokeProperty, value); }
        }

        public Location LabelLocation
        {
            get { return (Location)this.GetValue(LabelLocationProperty); }
            set { this.SetValue(LabelLocationProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when a property's effective value changes, so assigning Radius its
        /// current value does not relayout; the old and new values in e are ignored, and
        /// LayoutChart is called with no arguments.
        /// </summary>
        private static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PieChart)d).layoutManager.LayoutChart();
        }
    }
}

/*
 * Builds a doughnut pie chart of three segments, hosts it in a 380 by 380 window and runs it as a
 * WPF application; the last segment is sized in degrees rather than as a percentage.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Charts
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var pieChart = new PieChart
            {
                Radius = 100,
                Center = new Point(170, 170),
                Stroke = Brushes.White,
                StrokeThickness = 2,
                IsDoughnut = true
            };

            pieChart.Segments.Add(new PieSegment { Percentage = 50, Foreground = Brushes.SteelBlue });
            pieChart.Segments.Add(new PieSegment { Percentage = 25, Foreground = Brushes.Orange });
            // 90 degrees is a quarter turn, or 25 percent, so the slices add up to 50 + 25 + 25 =
            // 100 percent.
            pieChart.Segments.Add(new PieSegment { Degrees = 90, Foreground = Brushes.SeaGreen });

            var window = new Window { Title = "PieChart", Width = 380, Height = 380, Content = pieChart };

            new Application().Run(window);
        }
    }
}

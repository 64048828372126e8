/*
 * Tick bar that draws a white filled circle at each entry of Ticks instead of tick lines, centred
 * on the top edge with a radius equal to the bar's rendered height.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    public class DotTickBar:TickBar
    {
        /// <summary>
        /// Modified the treebar's code to draw dot at the tick's position
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            // Returning early avoids dividing by a zero range and skips drawing when there are no
            // ticks.
            if (this.Maximum == this.Minimum || this.Ticks == null || this.Ticks.Count == 0)
            {
                return;
            }
            double range = this.Maximum - this.Minimum;
            double scale = (this.ActualWidth / range) * this.TickFrequency;
            foreach (double tick in this.Ticks)
            {
                // Example: with Minimum 0, Maximum 100, ActualWidth 200 and TickFrequency 1, tick
                // 50 lands at x = 100.
                double val = (tick - this.Minimum) * scale;
                var point = new Point(val, 0);
                dc.DrawEllipse(
                    System.Windows.Media.Brushes.White,
                    null,
                    point,
                    this.ActualHeight,
                    this.ActualHeight);
            }
        }
    
    }
}

/*
 * Lets a ProgressBar's value be bound indirectly: each change to the attached SmoothValue double,
 * default 0, becomes a 250 ms animation of the bar's Value from the old number to the new one.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace IXVEVO.Omen.OmenBroadcastModule.AttachedProperties
{
    public static class ProgressBarSmoother
    {
        public static readonly DependencyProperty SmoothValueProperty =
                    DependencyProperty.RegisterAttached("SmoothValue",
                    typeof(double), typeof(ProgressBarSmoother),
                    new PropertyMetadata(0.0, Changing));

        public static double GetSmoothValue(DependencyObject obj) => (double)obj.GetValue(SmoothValueProperty);

        public static void SetSmoothValue(DependencyObject obj, double value) => obj.SetValue(SmoothValueProperty, value);

        private static void Changing(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var animation = new DoubleAnimation((double)e.OldValue, (double)e.NewValue,
                            TimeSpan.FromMilliseconds(250));

            (d as ProgressBar).BeginAnimation(RangeBase.ValueProperty,
                 animation, HandoffBehavior.Compose);
        }
    }
}

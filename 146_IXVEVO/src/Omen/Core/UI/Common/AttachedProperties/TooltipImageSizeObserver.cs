using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    /// <summary>
    /// Records the rendered size of the tooltip image an element marks with Observe="True"; the
    /// size is shared by every tooltip.
    /// </summary>
    public static class TooltipImageSizeObserver
    {
        public static double ObservedWidth { get; private set; }

        public static double ObservedHeight { get; private set; }

        public static bool GetObserve(DependencyObject obj)
        {
            return (bool)obj.GetValue(ObserveProperty);
        }

        public static void SetObserve(DependencyObject obj, bool value)
        {
            obj.SetValue(ObserveProperty, value);
        }

        private static void OnObservePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement element)
            {
                return;
            }

            element.SizeChanged -= OnSizeChanged;
            if ((bool)e.NewValue)
            {
                element.SizeChanged += OnSizeChanged;
                ObservedWidth = element.ActualWidth;
                ObservedHeight = element.ActualHeight;
            }
        }

        private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ObservedWidth = e.NewSize.Width;
            ObservedHeight = e.NewSize.Height;
        }

        public static readonly DependencyProperty ObserveProperty =
            DependencyProperty.RegisterAttached("Observe", typeof(bool), typeof(TooltipImageSizeObserver),
                new PropertyMetadata(false, OnObservePropertyChanged));
    }
}

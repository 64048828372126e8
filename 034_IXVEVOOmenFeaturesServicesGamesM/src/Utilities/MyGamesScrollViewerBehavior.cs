/*
 * Attached property that scrolls a ScrollViewer to the top when its bound value changes to true.
 */
using System.Windows;
using System.Windows.Controls;
namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    class MyGamesScrollViewerBehavior
    {
        public static readonly DependencyProperty AutoScrollToTopProperty =
            DependencyProperty.RegisterAttached("AutoScrollToTop", typeof(bool), typeof(MyGamesScrollViewerBehavior), new PropertyMetadata(false, AutoScrollToTopPropertyChanged));

        public static void AutoScrollToTopPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            // The change callback fires only on an actual value change, so the value must go back
            // to false before setting true again scrolls again. Non-ScrollViewer targets are
            // ignored.
            if (obj is ScrollViewer scrollViewer && (bool)args.NewValue)
            {
                scrollViewer.ScrollToTop();
            }
        }

        public static bool GetAutoScrollToTop(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollToTopProperty);
        }

        public static void SetAutoScrollToTop(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollToTopProperty, value);
        }
    }
}

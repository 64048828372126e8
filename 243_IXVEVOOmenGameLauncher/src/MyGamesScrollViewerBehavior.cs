/*
 * An attached boolean property that scrolls a ScrollViewer to the top whenever its value changes
 * to true. XAML sets it through the Get and Set accessor pair registered under the name
 * AutoScrollToTop.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.GameLauncher
{
    internal class MyGamesScrollViewerBehavior
    {
        public static void AutoScrollToTopPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // WPF raises no change for an equal value, so setting true twice scrolls only once.
            // Going false and then true scrolls again. Targets that are not ScrollViewers are
            // ignored.
            if (obj is ScrollViewer scrollViewer && (bool)args.NewValue)
            {
                scrollViewer.ScrollToTop();
            }
        }
        
        public static readonly DependencyProperty AutoScrollToTopProperty = DependencyProperty.RegisterAttached(
                                                                                 "AutoScrollToTop",
                                                                                 typeof(bool),
                                                                                 typeof(MyGamesScrollViewerBehavior),
                                                                                 new PropertyMetadata(false,
                                                                                                      AutoScrollToTopPropertyChanged));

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

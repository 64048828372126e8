/*
 * Helpers for WPF windows on Windows desktops. GetHardwareId returns a publisher-scoped system id
 * as text. GetAbsolutePlacement gives an element's bounds in screen coordinates or relative to the
 * main window. GetBestScale derives a layout scale from the current screen width and DPI.
 * FindVisualChild searches a visual tree for a child of a given type whose Tag matches a string.
 */
using IXVEVO.Omen.Core.Common.Controls;
using Windows.Storage.Streams;
using Windows.System.Profile;
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using SysForm = System.Windows.Forms;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public static class PCUtil
    {
        private const double SCREEN_RESOLUTION_FULL_HD = 1920.0;
        
        public static string GetHardwareId()
        {
            // GetSystemIdForPublisher returns the same id for every app from one publisher on a
            // machine. BitConverter renders its bytes as hyphen-separated hex pairs, e.g.
            // 0x0A,0xFF gives "0A-FF".
            IBuffer uniqueBuffer = SystemIdentification.GetSystemIdForPublisher().Id;
            DataReader dataReader = DataReader.FromBuffer(uniqueBuffer);
            byte[] buffer = new byte[uniqueBuffer.Length];
            dataReader.ReadBytes(buffer);
            return BitConverter.ToString(buffer);
        }

        public static Rect GetAbsolutePlacement(System.Windows.FrameworkElement element, bool relativeToScreen = false)
        {
            // PointToScreen needs the element to be shown in a window.
            var absolutePos = element.PointToScreen(new Point(0, 0));

            if (relativeToScreen)
            {
                return new Rect(absolutePos.X, absolutePos.Y, element.ActualWidth, element.ActualHeight);
            }
            Point mainWindowPos = System.Windows.Application.Current.MainWindow.PointToScreen(new Point(0, 0));
            // Example: an element at screen point (500,300) inside a main window whose origin is
            // at (100,50) gives (400,250).
            absolutePos = new Point(absolutePos.X - mainWindowPos.X, absolutePos.Y - mainWindowPos.Y);

            return new Rect(absolutePos.X, absolutePos.Y, element.ActualWidth, element.ActualHeight);
        }

        public static double GetBestScale(DpiScale newDpi, Visual visual)
        {
            // The visual must belong to a window (HwndSource) to find its screen. Example: a
            // 3840-pixel-wide screen gives a divider of 2.0.
            var resolutionDivider = SysForm.Screen.FromHandle(((HwndSource)PresentationSource.FromVisual(visual)).Handle).Bounds.Width / SCREEN_RESOLUTION_FULL_HD;
            // Integer division checks 16:9: 1920x1080 gives 120 and 120, while 1920x1200 gives 120
            // and 133. A primary screen that is not 16:9 caps the divider at 1.
            if (SysForm.Screen.PrimaryScreen.Bounds.Width / 16 != SysForm.Screen.PrimaryScreen.Bounds.Height / 9 && resolutionDivider > 1)
            {
                resolutionDivider = 1;
            }
            // Example: divider 2.0 with PixelsPerDip 2.0 (200% DPI) gives a scale of 1.0.
            var bestScale = 1 / newDpi.PixelsPerDip * resolutionDivider;
            return bestScale;
        }

        public static T FindVisualChild<T>(DependencyObject obj, string tag)
        where T : DependencyObject
        {
            // Search for immediate child object of type <T>
            int childrenCount = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                // A child of type T whose Tag differs is not searched further, so matches below it
                // are never found. Only children that are not T are descended into, depth first.
                if (child is T)
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement.Tag != null && frameworkElement.Tag.ToString() == tag)
                    {
                        return child as T;
                    }
                }
                else
                // If not found, search immediate child object for child object of type <T>
                // that is child that is containing child of type <T>
                {
                    T childOfChild = FindVisualChild<T>(child, tag);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            // Returns null when no descendant of type T carries the tag.
            return null;
        }
    }
}

/*
 * Draws a dimming overlay window over the application's main window and leaves one rectangle clear
 * so a single target element stays visible. Four black borders sit on a 75% opaque canvas and
 * surround the rectangle passed to MaskTarget. The window itself is borderless and transparent,
 * and once its handle exists it gets the Win32 transparent extended style, so mouse input passes
 * through to the window below. The main constructor copies the main window's current size and
 * screen position, while the parameterless one uses a fixed 500 by 400 application size. Exit
 * takes the borders down, closes the window and hands focus back to the main window.
 */
using IXVEVO.Omen.Shared.UI.DPI;
using IXVEVO.Omen.Shared.UI.WinSdk;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace IXVEVO.Omen.Shared.UI.Tutorials
{
    public sealed class BackgroundWindow : Window
    {
        /// <summary>
        /// Captured once at construction. MaskTarget sizes the borders against these values, so a
        /// later resize of the main window is not picked up.
        /// </summary>
        public double ApplicationWidth { get; }
        public double ApplicationHeight { get; }
        /// <summary>
        /// Each border is a separate black-filled instance. Together the four frame the clear
        /// target rectangle.
        /// </summary>
        public Border BorderBottom { get; } = GetBorder();
        public Border BorderLeft { get; } = GetBorder();
        public Border BorderRight { get; } = GetBorder();
        public Border BorderTop { get; } = GetBorder();
        public Canvas BackgroundCanvas { get; } = new Canvas();

        public BackgroundWindow(FrameworkElement parentElement)
        {
            // Read before InitializeBackgroundWindow, which uses ApplicationWidth as this window's
            // width.
            ApplicationWidth = Application.Current.MainWindow.ActualWidth;

            ApplicationHeight = Application.Current.MainWindow.ActualHeight;

            InitializeBackgroundWindow(parentElement);

            // Width and Height are only assigned when the main window was visible; otherwise the
            // canvas copies the window's unset defaults.
            BackgroundCanvas.Width = Width;

            BackgroundCanvas.Height = Height;

            BackgroundCanvas.UseLayoutRounding = true;

            // Partial opacity dims the content under the borders instead of hiding it.
            BackgroundCanvas.Opacity = .75;

            BackgroundCanvas.Children.Add(BorderTop);

            BackgroundCanvas.Children.Add(BorderBottom);

            BackgroundCanvas.Children.Add(BorderLeft);

            BackgroundCanvas.Children.Add(BorderRight);

            Content = BackgroundCanvas;
        }

        public BackgroundWindow()
        {
            ApplicationWidth = 500;
            ApplicationHeight = 400;

            BackgroundCanvas.Width = Width;
            BackgroundCanvas.Height = Height;

            BackgroundCanvas.UseLayoutRounding = true;

            BackgroundCanvas.Opacity = .75;

            BackgroundCanvas.Children.Add(BorderTop);

            BackgroundCanvas.Children.Add(BorderBottom);

            BackgroundCanvas.Children.Add(BorderLeft);

            BackgroundCanvas.Children.Add(BorderRight);

            Content = BackgroundCanvas;
        }

        /// <summary>
        /// Detaches the borders and content before closing. Focus then goes to the main window if
        /// one exists.
        /// </summary>
        public void Exit()
        {
            RemoveBorders();

            Content = null;

            Close();

            Application.Current.MainWindow?.Focus();
        }

        /// <summary>
        /// Splits everything outside the rectangle into four strips in main-window coordinates.
        /// Example with an 800 by 600 application and a rect at (100, 50) sized 200 by 80: top is
        /// 800x50 at (0,0), bottom is 800x470 at (0,130), left is 100x80 at (0,50), right is 500x80
        /// at (300,50).
        /// </summary>
        public void MaskTarget(Rect positionRect)
        {
            BorderTop.Height = positionRect.Y;

            BorderTop.Width = ApplicationWidth;

            Canvas.SetLeft(BorderTop, 0);

            Canvas.SetTop(BorderTop, 0);

            BorderBottom.Height = ApplicationHeight - (positionRect.Y + positionRect.Height);

            BorderBottom.Width = ApplicationWidth;

            Canvas.SetLeft(BorderBottom, 0);

            Canvas.SetTop(BorderBottom, positionRect.Y + positionRect.Height);

            BorderLeft.Height = positionRect.Height;

            BorderLeft.Width = positionRect.X;

            Canvas.SetLeft(BorderLeft, 0);

            Canvas.SetTop(BorderLeft, positionRect.Y);

            BorderRight.Height = positionRect.Height;

            BorderRight.Width = ApplicationWidth - (positionRect.X + positionRect.Width);

            Canvas.SetLeft(BorderRight, positionRect.X + positionRect.Width);

            Canvas.SetTop(BorderRight, positionRect.Y);
        }

        /// <summary>
        /// The Contains checks let this run repeatedly or before the borders are added. Only
        /// borders still on the canvas are removed.
        /// </summary>
        public void RemoveBorders()
        {
            if (BackgroundCanvas.Children.Contains(BorderTop))
            {
                BackgroundCanvas.Children.Remove(BorderTop);
            }

            if (BackgroundCanvas.Children.Contains(BorderBottom))
            {
                BackgroundCanvas.Children.Remove(BorderBottom);
            }

            if (BackgroundCanvas.Children.Contains(BorderLeft))
            {
                BackgroundCanvas.Children.Remove(BorderLeft);
            }

            if (BackgroundCanvas.Children.Contains(BorderRight))
            {
                BackgroundCanvas.Children.Remove(BorderRight);
            }
        }

        /// <summary>
        /// The native window handle exists only from this point on, so the extended style can be
        /// applied here but not in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            WinApi.SetWindowExTransparent(new WindowInteropHelper(this).Handle);
        }

        /// <summary>
        /// Static so the property initializers can call it.
        /// </summary>
        private static Border GetBorder()
        {
            return new Border() { Background = new SolidColorBrush(Colors.Black) };
        }

        private Window GetParentWindow()
        {
            if (Parent != null)
            {
                return Window.GetWindow(Parent);
            }

            return null;
        }

        /// <summary>
        /// Does nothing when the main window is missing or hidden, which leaves position and size
        /// at their defaults.
        /// </summary>
        private void InitializeBackgroundWindow(FrameworkElement frameworkElement)
        {
            if (Application.Current.MainWindow != null
                && Application.Current.MainWindow.IsVisible)
            {
                // Get the started tutorial's main window Left and Top.
                Point startPoint = Application.Current.MainWindow.PointToScreen(new Point(0, 0));

                // Get the handle of the current window.
                var currWindowDpi = new WindowInteropHelper(Application.Current.MainWindow).Handle;

                // Get the system scaling factor based on the actual window.
                var systemScale = Utilities.GetScreenScale(System.Windows.Forms.Screen.FromHandle(currWindowDpi));

                // Set the left and top based on the system scaling factor.
                Left = startPoint.X / systemScale;
                // PointToScreen returns device pixels, and dividing by the screen scale turns them
                // into the units Left and Top use. For example, with a factor of 1.5 a screen X of
                // 1500 gives a Left of 1000.
                Top = startPoint.Y / systemScale;

                // Width comes from the captured value, but Height is read again from the main
                // window.
                Width = ApplicationWidth;

                Height = Application.Current.MainWindow.ActualHeight;

                UseLayoutRounding = true;

                ShowInTaskbar = false;

                // A transparent WPF window must also use WindowStyle None, which is set just
                // below.
                AllowsTransparency = true;

                WindowStyle = WindowStyle.None;

                Background = new SolidColorBrush(Colors.Transparent);

                // Owning the overlay ties it to the window that contains the given element.
                if (frameworkElement != null)
                {
                    Owner = Window.GetWindow(frameworkElement);
                }
            }
        }
    }
}

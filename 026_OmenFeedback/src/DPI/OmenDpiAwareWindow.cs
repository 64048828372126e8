/*
 * Window base class that shrinks its content with a layout transform so that a layout sized for a
 * 1920-pixel-wide screen fits the current monitor. The scale is recalculated when the window
 * loads, when its DPI changes and when display settings change. Each time it is the working-area
 * width of the screen holding the window handle, divided by 1920 and by the DPI factor, and never
 * above 1. The handle is captured in OnSourceInitialized, and DPI-driven updates are skipped until
 * then. The constructor also runs a WMI monitor query and clears _isScaleSecondDisplay when that
 * query returns any matches.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;

namespace OmenFeedback.DPI
{
    /// <summary>
    /// Default Omen DPI Aware Window scales the window content to properly support multi-monitor.
    /// </summary>
    public class OmenDpiAwareWindow : Window
    {
        protected const double FULL_HD_WIDTH = 1920;
        /// <summary>
        /// DPI-driven updates ignore a scale change of 0.025 or less, so rounding noise does not
        /// cause another layout pass.
        /// </summary>
        private const double DoublePrecisionLossTolerance = 0.025;
        private double _scale;

        /// <summary>
        /// Retreive the current scale the window is at.
        /// </summary>
        public double WindowScale { get { return _scale; } }

        protected bool _isScaleSecondDisplay = true;

        /// <summary>
        /// Base constructor that sets up loading event handlers and PC information. 
        /// </summary>
        public OmenDpiAwareWindow()
        {
            Loaded += OnOmenDpiAwareWindowLoaded;
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            try
            {
                string wmiScope = "root\\wmi";
                string wmiQuery = "SELECT InstanceName FROM WmiMonitorBasicDisplayParams WHERE InstanceName LIKE '%ANX7530%'";

                EnumerationOptions options = new EnumerationOptions();
                // Forward-only enumeration that returns at once is enough, because only the count
                // of matches is read.
                options.ReturnImmediately = true;
                options.Rewindable = false;

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiScope, wmiQuery, options))
                {
                    int dockCooliesCount = searcher.Get().Count;
                    if (dockCooliesCount != 0)
                    {
                        _isScaleSecondDisplay = false;
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        protected IntPtr WindowHandle { get; private set; }

        protected double GetBestScale(DpiScale dpiScale)
        {
            return GetBestScale(dpiScale, Screen.FromHandle(WindowHandle));
        }

        protected double GetBestScale(DpiScale dpiScale, Screen screen)
        {
            // Example: a 2560-wide working area at 150% DPI gives 2560 / 1920 / 1.5 ≈ 0.89, while
            // a 3840-wide area at 100% gives 2, which is capped to 1.0.
            return Math.Min(1.0, screen.WorkingArea.Width / FULL_HD_WIDTH / dpiScale.DpiScaleX);
        }        

        protected override void OnDpiChanged(DpiScale oldDpiScale, DpiScale newDpiScale)
        {
            UpdateLayout(newDpiScale);
        }

        protected override void OnSourceInitialized(EventArgs eventArgs)
        {
            // The handle exists only from this point on, and UpdateLayout(DpiScale) depends on it
            // being non-zero.
            WindowHandle = new WindowInteropHelper(this).Handle;

            base.OnSourceInitialized(eventArgs);
        }

        protected virtual void SystemEvents_DisplaySettingsChanged(object sender, EventArgs eventArgs)
        {
            _ = WindowHandle;
            UpdateLayout(VisualTreeHelper.GetDpi(this));
        }

        /// <summary>
        /// Changes th scale and adjusts the module layout to the new window.
        /// </summary>
        /// <param name="newScale">new scale the window should be at</param>
        public void SetScale(double newScale)
        {
            // The scale goes onto the first visual child, which is the window content, so nothing
            // happens before that content exists.
            if (VisualChildrenCount <= 0)
            {
                return;
            }

            Visual firstChild = GetVisualChild(0);
            if (firstChild == null)
            {
                return;
            }

            // An exact comparison makes setting the current scale again a no-op.
            if (_scale != newScale)
            {
                _scale = newScale;
                ScaleTransform scaleTransform = new ScaleTransform(newScale, newScale);
                firstChild.SetValue(LayoutTransformProperty, scaleTransform);
                UpdateLayout();
            }
        }

        protected void UpdateLayout(double newScale)
        {
            SetScale(newScale);
        }

        protected void UpdateLayout(DpiScale newDpi)
        {
            // Load or display events that arrive before OnSourceInitialized would otherwise ask
            // Screen.FromHandle about a zero handle.
            if (WindowHandle == IntPtr.Zero)
            {
                return;
            }

            var newScale = GetBestScale(newDpi);
            // Only the DpiScale path applies the tolerance; SetScale and UpdateLayout(double)
            // apply any different value.
            if (Math.Abs(_scale - newScale) > DoublePrecisionLossTolerance)
            {
                SetScale(newScale);
            }
        }

        private void OnOmenDpiAwareWindowLoaded(object sender, RoutedEventArgs routedEventArgs) =>
            UpdateLayout(VisualTreeHelper.GetDpi(this));
    }
}

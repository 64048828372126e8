/*
 * Scales a window's whole content down so that a layout made for a 1920-pixel-wide screen fits the
 * current monitor. The scale comes from the monitor's working-area width and the DPI factor, is
 * capped at 1.0, and is applied as a LayoutTransform on the first visual child. Loaded, DPI
 * changes and system display-setting changes all recompute it, but only after OnSourceInitialized
 * has stored the window handle. At construction a WMI query clears _isScaleSecondDisplay when a
 * matching monitor is present.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Win32;

namespace IXVEVO.Omen.SharedSettings.DPI
{
    /// <summary>
    /// This class should be used for any window that needs to auto-scale to the current main display resolution. Currently based on a reference width 
    /// of 1920px
    /// </summary>
    public class ValvaraDpiAwareWindow : Window
    {
        protected const double FULL_HD_WIDTH = 1920.0;
        private const double DOUBLE_PRECISION_LOSS_TOLERANCE = .025;

        /// <summary>
        /// The last applied scale, exposed as WindowScale; it is 0 until a scale is first set.
        /// </summary>
        private double _scale;

        public double WindowScale => _scale;

        /// <summary>
        /// Stays true when the WMI query finds nothing or throws.
        /// </summary>
        protected bool _isScaleSecondDisplay = true;

        public ValvaraDpiAwareWindow()
        {
            Loaded += OnValvaraDpiAwareWindowLoaded;
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            try
            {
                string scope = "root\\wmi"; // default scope
                // Matches monitors whose InstanceName contains the given fragment; any result
                // turns the flag off.
                string query = "SELECT InstanceName FROM WmiMonitorBasicDisplayParams WHERE InstanceName LIKE '%ANX7530%'";
                System.Management.EnumerationOptions enumOptions = new System.Management.EnumerationOptions();
                enumOptions.ReturnImmediately = true;
                enumOptions.Rewindable = false;

                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(scope, query, enumOptions))
                {
                    if (searcher.Get().Count > 0)
                    {
                        _isScaleSecondDisplay = false;
                    }
                }
            }
            catch (Exception)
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
            // Working width divided by 1920 and by the horizontal DPI factor, capped at 1.0: a
            // 1280-wide working area at factor 1.0 gives 0.667; 3840 at factor 1.5 gives 1.333,
            // clamped to 1.0.
            return Math.Min(1.0, screen.WorkingArea.Width / FULL_HD_WIDTH / dpiScale.DpiScaleX);
        }

        protected override void OnDpiChanged(DpiScale oldDpiScale, DpiScale newDpiScale)
        {
            UpdateLayout(newDpiScale);
        }

        protected override void OnSourceInitialized(EventArgs eventArgs)
        {
            // Until this runs, WindowHandle is zero and UpdateLayout(DpiScale) does nothing.
            WindowHandle = new WindowInteropHelper(this).Handle;
            base.OnSourceInitialized(eventArgs);
        }

        protected virtual void SystemEvents_DisplaySettingsChanged(object sender, EventArgs eventArgs)
        {
            var handle = WindowHandle;
            UpdateLayout(VisualTreeHelper.GetDpi(this));
        }

        public void SetScale(double newScale)
        {
            // Applies only when the window has a visual child and the value differs from the
            // current scale; the transform goes on the root visual, not on the window.
            if (VisualChildrenCount > 0)
            {
                Visual rootElement = GetVisualChild(0);
                if (rootElement != null && _scale != newScale)
                {
                    _scale = newScale;
                    ScaleTransform st = new ScaleTransform(newScale, newScale);
                    rootElement.SetValue(LayoutTransformProperty, st);
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Sets the scale directly, skipping both the handle check and the tolerance.
        /// </summary>
        protected void UpdateLayout(double newScale)
        {
            SetScale(newScale);
        }

        protected void UpdateLayout(DpiScale newDpi)
        {
            if (WindowHandle != IntPtr.Zero)
            {
                var newScale = GetBestScale(newDpi);
                // Changes of 0.025 or less are ignored: going from 0.667 to 0.68 differs by 0.013
                // and leaves the scale as it is.
                if (Math.Abs(_scale - newScale) > DOUBLE_PRECISION_LOSS_TOLERANCE)
                {
                    SetScale(newScale);
                }
            }
        }

        private void OnValvaraDpiAwareWindowLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            UpdateLayout(VisualTreeHelper.GetDpi(this));
        }
    }
}

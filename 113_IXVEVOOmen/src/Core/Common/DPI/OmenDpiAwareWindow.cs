using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Common.DPI
{
    /// <summary>
    /// Window that scales its content to the display it is on, against a 1920 px reference width.
    /// </summary>
    public class OmenDpiAwareWindow : Window
    {
        protected const double FULL_HD_WIDTH = 1920.0;
        private const double DOUBLE_PRECISION_LOSS_TOLERANCE = .025;
        private double _scale;

        public double WindowScale => _scale;

        public OmenDpiAwareWindow()
        {
            Loaded += (sender, e) => UpdateLayout(VisualTreeHelper.GetDpi(this));
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        protected IntPtr WindowHandle { get; private set; }

        protected double GetBestScale(DpiScale dpiScale)
        {
            return GetBestScale(dpiScale, Screen.FromHandle(WindowHandle));
        }

        protected double GetBestScale(DpiScale dpiScale, Screen screen)
        {
            return Math.Min(1.0, screen.WorkingArea.Width / FULL_HD_WIDTH / dpiScale.DpiScaleX);
        }

        protected override void OnDpiChanged(DpiScale oldDpiScale, DpiScale newDpiScale)
        {
            UpdateLayout(newDpiScale);
        }

        protected override void OnSourceInitialized(EventArgs eventArgs)
        {
            WindowHandle = new WindowInteropHelper(this).Handle;
            base.OnSourceInitialized(eventArgs);
        }

        protected virtual void SystemEvents_DisplaySettingsChanged(object sender, EventArgs eventArgs)
        {
            UpdateLayout(VisualTreeHelper.GetDpi(this));
        }

        public void SetScale(double newScale)
        {
            if (VisualChildrenCount > 0)
            {
                Visual rootElement = GetVisualChild(0);
                if (rootElement != null && _scale != newScale)
                {
                    _scale = newScale;
                    rootElement.SetValue(LayoutTransformProperty, new ScaleTransform(newScale, newScale));
                    UpdateLayout();
                }
            }
        }

        protected void UpdateLayout(double newScale)
        {
            SetScale(newScale);
        }

        protected void UpdateLayout(DpiScale newDpi)
        {
            if (WindowHandle != IntPtr.Zero)
            {
                var newScale = GetBestScale(newDpi);
                if (Math.Abs(_scale - newScale) > DOUBLE_PRECISION_LOSS_TOLERANCE)
                {
                    SetScale(newScale);
                }
            }
        }
    }
}

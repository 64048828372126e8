/*
 * Window that marks one display. Each time it is activated, it copies a square of screen pixels at
 * that display's center into its background image and then moves itself to that center. The
 * constructor resolves the display from a handle through AccessoryDisplayHelper's lookup table and
 * keeps its current setting. If that lookup fails, the setting stays null and activation does
 * nothing.
 */
namespace IXVEVO.Omen.Core.UI.Common.Views
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
    using WindowsDisplayAPI;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Extensions;

    /// <summary>
    /// Interaction logic for MonitorIdentificationControl.xaml
    /// </summary>
    public partial class MonitorIdentificationControl : Window
    {
        private nint _handle;
        private WindowsDisplayAPI.DisplaySetting _displaySetting;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int MoveWindow(nint hWnd, int X, int Y, int nWidth, int nHeight, [MarshalAs(UnmanagedType.Bool)] bool bRepaint);

        public MonitorIdentificationControl(nint handle)
        {
            this.InitializeComponent();

            // set the window attribute
            _handle = handle;
            try
            {
                // Matches on DisplayFullName. When no display matches, FirstOrDefault returns
                // null, so reading CurrentSetting throws and the catch below handles it.
                _displaySetting = WindowsDisplayAPI.Display.GetDisplays().Where(i =>
                                                                                             i.DisplayFullName == AccessoryDisplayHelper.Instance.DisplayLookUpTable[_handle]
                                                                                         ).FirstOrDefault().CurrentSetting;
            }
            catch (Exception e)
            {
                this.LogError("MonitorIdentificationControl Initialize Error: " + e.Message);
            }

        }

        /// <summary>
        /// The position uses unscaled half sizes, while the size passed is scaled by primaryDPI /
        /// targetDPI. Example: a display at X 1920 with width 2560 and a window Width of 288 gives
        /// a left edge of 1920 + 1280 - 144 = 3056. With targetDPI 144 and primaryDPI 96, the width
        /// passed is 288 / 144 * 96 = 192.
        /// </summary>
        private void CenterWindow()
        {
            var primaryDPI = AccessoryDisplayHelper.Instance.GetPrimaryDisplayDPI();
            var targetDPI = AccessoryDisplayHelper.Instance.GetDisplayDPI(_handle);
            var helper = new WindowInteropHelper(this);
            MoveWindow(helper.Handle,
                       _displaySetting.Position.X + _displaySetting.Resolution.Width / 2 - (int)(Width / 2),
                       _displaySetting.Position.Y + _displaySetting.Resolution.Height / 2 - (int)(Height / 2),
                       (int)(Width / targetDPI * primaryDPI),
                       (int)(Height / targetDPI * primaryDPI),
                       false);
        }

        private void CaptureBackgroundImage()
        {
            // Captures a 288-pixel square centered on the display. A display at (0,0) sized
            // 1920x1080 has its center at (960,540), so the copy starts at (816,396).
            int length = 288;

            int centerX = _displaySetting.Position.X + _displaySetting.Resolution.Width / 2;
            int centerY = _displaySetting.Position.Y + _displaySetting.Resolution.Height / 2;

            int x = centerX - length / 2;
            int y = centerY - length / 2;

            var captureBitmap = new Bitmap(length, length);

            using (Graphics captureGraphics = Graphics.FromImage(captureBitmap))
            {
                try
                {
                    captureGraphics.CopyFromScreen(x, y, 0, 0, captureBitmap.Size, CopyPixelOperation.SourceCopy);
                }
                catch (Exception e)
                {
                    this.LogError("CaptureBackgroundImage Error: " + e.Message);
                    // On a capture failure, the background image is left as it was.
                    return;
                }
            }
            // Create a stream and save bitmap to stream
            var stream = new MemoryStream();
            captureBitmap.Save(stream, ImageFormat.Bmp);

            // cleanup.
            captureBitmap.Dispose();

            var imageFrame = BitmapFrame.Create(stream);

            // Attach the frame to the image control.
            bgImage.Source = imageFrame;
        }

        /// <summary>
        /// The capture runs before the window is moved to the display center.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (_displaySetting == null) return;
            CaptureBackgroundImage();
            this.CenterWindow();
        }
    }
}

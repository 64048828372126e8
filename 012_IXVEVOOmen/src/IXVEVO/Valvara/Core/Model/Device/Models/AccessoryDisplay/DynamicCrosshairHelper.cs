/*
 * Samples a square patch of the screen at a monitor's crosshair, averages its color, and picks a
 * crosshair color from the product's palette that contrasts with it, writing the choice to the
 * monitor as a VCP value. The constructor resolves the Windows display for the handle, the
 * product's native resolution, the palette and its luminance weights, then the capture size and
 * top-left capture point, which stay fixed afterwards. Run starts a single background loop under a
 * lock that captures, averages, ranks palette entries by weighted difference and sends the winning
 * index; Stop ends that loop and writes the toggle value if the monitor still reports enabled. If
 * the monitor reports another state while a color is being set, a delayed task stops the loop and
 * polls until the monitor is enabled again (calling Run) or reports a lower value, which goes to
 * the callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor;
using WindowsDisplayAPI;
using Point = System.Windows.Point;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay
{
    /// <summary>
    /// One instance serves one monitor handle; capture size and position are computed once in the
    /// constructor and are not refreshed while the loop runs.
    /// </summary>
    public class DynamicCrosshairHelper
    {
        /// <summary>
        /// Receives a state value below DCM_ENABLE that the monitor reports while
        /// SyncCrosshairSettings is polling.
        /// </summary>
        public delegate void OSDOpenEvent(uint value);

        /// <summary>
        /// Fraction of maxDifference that the chosen entry's weighted difference must exceed, or
        /// GetProperColorIndex returns -1 and the color stays as it is.
        /// </summary>
        private const double Threshold = 0.5;
        /// <summary>
        /// A leading palette entry 0 whose normalized difference is below this fraction is skipped
        /// in favor of the runner-up.
        /// </summary>
        private const double ExtremeThreshold = 0.9;
        /// <summary>
        /// Normalizes differences: 765 equals 255 * sqrt(2 + 4 + 3), the largest value
        /// GetColorDifference can return with enhancement weights; unweighted the largest is 255 *
        /// sqrt(3), about 441.7, so a normalized ratio can slightly exceed 1.
        /// </summary>
        private const double MaxDifference_Normal = 440d;
        private const double MaxDifference_PerceptionEnhance = 765d;

        /// <summary>
        /// Returned in place of a position or state; a position equal to it is replaced by the
        /// centered default, and a state equal to it keeps SyncCrosshairSettings polling.
        /// </summary>
        private const int OSD_OPEN = 0xAAAA; /* OSD Open = 43690 */
        private const int DCM_ENABLE = 2827;
        private const int DCM_TOGGLE = 2569;
        /// <summary>
        /// Written before every state read; the next GetVCPValue of the same code then returns the
        /// current state.
        /// </summary>
        private const int DCM_QUERY = 0x8B00;
        /// <summary>
        /// Milliseconds between polls in SyncCrosshairSettings and before the stop-and-sync task
        /// starts.
        /// </summary>
        private const int DELAYTIME = 1000;

        /// <summary>
        /// Key into the display lookup table and target of every VCP read and write.
        /// </summary>
        private nint _handle;
        /// <summary>
        /// Milliseconds the loop waits after a pass: 0 after a good capture, 2000 after a failed
        /// one.
        /// </summary>
        private int Interval = 0;
        private bool _isRunning = false;
        private DisplayProductEnum _displayProduct = (DisplayProductEnum)(-1);
        /// <summary>
        /// Selects the channel weights in GetColorDifference and the normalizing maximum in
        /// GetProperColorIndex.
        /// </summary>
        private bool _perceptionEnhance = false;
        /// <summary>
        /// Last color sent; SetCrosshairColor only talks to the monitor when a pick differs from
        /// it, so repeated picks cause no VCP traffic.
        /// </summary>
        private Color _crosshairColor = Color.FromRgb(255, 0, 0);
        /// <summary>
        /// Palette parsed from configuration, or null when the configuration lists no colors; entry
        /// i is sent as i + 0xB00.
        /// </summary>
        private List<Color> _colorList;
        /// <summary>
        /// Parallel to _colorList: element i holds the fine-tuned luminance of palette entry i.
        /// </summary>
        private List<double> _luminanceList;
        /// <summary>
        /// Current loop and its cancel source, both replaced on each Run after any unfinished
        /// earlier loop has been cancelled and awaited.
        /// </summary>
        private Task _runTask;
        private CancellationTokenSource _runTokenSource;
        /// <summary>
        /// Latest capture; disposed at the start of the next pass before being replaced.
        /// </summary>
        private Bitmap _bitmap;
        /// <summary>
        /// Serializes Run so two callers cannot both see _isRunning false and start two loops.
        /// </summary>
        private readonly object _runLock = new object();

        /// <summary>
        /// Top-left corner of the capture area in desktop coordinates; stays 0,0 when no display
        /// was resolved.
        /// </summary>
        private int _startX;
        private int _startY;

        /// <summary>
        /// Last known crosshair position in native panel pixels, seeded from overlay data and
        /// updated by each successful VCP read; used when a read fails.
        /// </summary>
        private int _dataPositionX;
        private int _dataPositionY;
        private Size _captureSize;
        /// <summary>
        /// Native panel resolution of the product; crosshair positions read over VCP are measured
        /// in it, not in the current Windows resolution.
        /// </summary>
        private readonly Size _monitorResolution;
        /// <summary>
        /// Square capture edge from configuration, used when no display was resolved or the display
        /// runs at native resolution.
        /// </summary>
        private readonly Size DefaultCaptureSize;

        /// <summary>
        /// Reassigned on every GetColorDifference call from _perceptionEnhance.
        /// </summary>
        private int _coefficient_R = 1;
        private int _coefficient_G = 1;
        private int _coefficient_B = 1;

        /// <summary>
        /// Null when the handle is not in the lookup table; then the capture size is the default
        /// and the capture point stays 0,0.
        /// </summary>
        private Display _display;
        private OSDOpenEvent _osdOpenEvent;

        /// <summary>
        /// The order of the steps matters: _monitorResolution and DefaultCaptureSize must be set
        /// before GetCaptureSize and GetCapturePosition read them, and the palette before its
        /// luminance list.
        /// </summary>
        public DynamicCrosshairHelper(DisplayProductEnum displayProduct, nint handle, OSDOpenEvent osdOpenEvent,
            OverlayDataInfo dataInfo = null)
        {
            int defaultCaptureImgeSize = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorDefaultConfigHelper.GetCrosshairPicturePixelSize(displayProduct);

            _handle = handle;
            // First() throws InvalidOperationException if the table holds a name that no current
            // display matches.
            _display = AccessoryDisplayHelper.Instance.DisplayLookUpTable.ContainsKey(_handle)
                ? Display.GetDisplays().Where(i => i.DisplayFullName == AccessoryDisplayHelper.Instance.DisplayLookUpTable[_handle])
                    .First()
                : null;
            _displayProduct = displayProduct;
            // Without overlay data the fallback positions start at 0,0.
            if (dataInfo != null)
            {
                _dataPositionX = dataInfo.Position_X;
                _dataPositionY = dataInfo.Position_Y;
            }

            _monitorResolution = GetMonitorResolution();
            DefaultCaptureSize = new Size(defaultCaptureImgeSize, defaultCaptureImgeSize);
            _colorList = GetColorList(_displayProduct);
            _luminanceList = GetLuminanceList(_colorList);
            _captureSize = GetCaptureSize();
            // Reads the crosshair position over VCP once and fixes _startX and _startY for the
            // helper's lifetime.
            GetCapturePosition();

            _osdOpenEvent += osdOpenEvent;

            this.LogInfo(
                $"Capture Size: Width = {_captureSize.Width}, Height = {_captureSize.Height}");
            this.LogInfo(
                $"Capture Position: _startX = {_startX}, _startY = {_startY}");
        }

        /// <summary>
        /// Starts the sampling loop unless one is already running; the loop runs on the thread pool
        /// until Stop clears _isRunning or the token is cancelled.
        /// </summary>
        public void Run()
        {
            lock (_runLock)
            {
                if (_isRunning)
                {
                    return;
                }

                _isRunning = true;
                // Reads the monitor's current color first, so the first pick that matches it sends
                // nothing.
                _crosshairColor = GetCurrentCrosshairColor();
                IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration.SetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD, DCM_ENABLE);

                // Cancels and waits for an earlier loop that has not completed so two loops never
                // write colors at once; Wait on a cancelled task throws AggregateException, which
                // is only logged.
                if (_runTokenSource != null && _runTask != null && !_runTask.IsCompleted)
                {
                    try
                    {
                        _runTokenSource.Cancel();
                        _runTask.Wait();
                    }
                    catch (Exception ex)
                    {
                        this.LogError(
                            $"DynamicCrosshairHelper.Run {_displayProduct} : {ex.Message}");
                    }
                }
                _runTokenSource = new CancellationTokenSource();
                var token = _runTokenSource.Token;
                _runTask = Task.Run(async () =>
                {
                    while (!token.IsCancellationRequested && _isRunning)
                    {
                        _bitmap?.Dispose();
                        _bitmap = CaptureScreen();

                        // A failed capture picks the palette entry for a black background and
                        // slows the loop to one pass every two seconds.
                        if (_bitmap == null)
                        {
                            Interval = 2000;
                            SetCrosshairColor(GetProperColorIndex(Colors.Black));
                        }
                        else
                        {
                            // Task.Delay(0) completes at once, so successful passes run back to
                            // back.
                            Interval = 0;
                            Color color = GetAverageColor(_bitmap);
                            SetCrosshairColor(GetProperColorIndex(color));
                        }

                        await Task.Delay(Interval);
                    }

                    return;
                }, token);
            }
        }

        /// <summary>
        /// Clears the flag, waits for the current pass to finish, then queries the state and writes
        /// DCM_TOGGLE only if the monitor still reports DCM_ENABLE; it assumes Run has created
        /// _runTask and does not take _runLock.
        /// </summary>
        public void Stop()
        {
            _isRunning = false;
            _runTask.Wait();
            IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration.SetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD, DCM_QUERY);
            var value = IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration.GetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD) as uint?;
            if (value != null && value == DCM_ENABLE)
            {
                IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration.SetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD, DCM_TOGGLE);
            }
        }

        public nint GetHandle()
        {
            return _handle;
        }

        /// <summary>
        /// Native resolution per product; products not listed are treated as full HD.
        /// </summary>
        private Size GetMonitorResolution()
        {
            Size resolution;
            switch (_displayProduct)
            {
                case DisplayProductEnum.P27h_3_Carlsbad:
                case DisplayProductEnum.P27h_3_Fairview:
                case DisplayProductEnum.P27ce_Farallones:
                case DisplayProductEnum.P27qe_Farallones:
                case DisplayProductEnum.P27h_3_Cascades:
                case DisplayProductEnum.Black_F27h_StandC:
                case DisplayProductEnum.Black_F27q_StandC:
                case DisplayProductEnum.Black_F32x_StandC:
                    resolution = MonitorResolution.FullHighDefinition;
                    break;
                case DisplayProductEnum.Pico27h_ZeusS_EC75HS_D2QV:
                case DisplayProductEnum.P34hc:
                case DisplayProductEnum.Pico30h_ZeusS_EC77_1M7S:
                case DisplayProductEnum.Pico32q_ZeusS_KC79HS_315D:
                case DisplayProductEnum.Pico32h_ZeusS:
                case DisplayProductEnum.P27u_G5_EC76RR1CT:
                    resolution = MonitorResolution.WideQuadHighDefinition;
                    break;
                case DisplayProductEnum.P38h_32_zeus:
                    resolution = MonitorResolution.UltraWideQuadHighDefinition;
                    break;
                case DisplayProductEnum.Black_F32uq_StandC:
                case DisplayProductEnum.F32p_zeus:
                case DisplayProductEnum.VALVARA_32u_zeus:
                    resolution = MonitorResolution.Resolution_4K;
                    break;
                default:
                    resolution = MonitorResolution.FullHighDefinition;
                    break;
            }

            return resolution;
        }

        /// <summary>
        /// Maps the native-pixel crosshair position to desktop pixels. With a 3840x2160 panel at
        /// 1280x1024: scale = 2160 / 1024 ≈ 2.109, windowWidth ≈ 2700, black = (3840 - 2700) / 2 =
        /// 570; crosshair X 1900 gives leftSpace 1330 and tempWidth ≈ 631, added to the display's X
        /// origin.
        /// </summary>
        private void GetCapturePosition()
        {
            if (_display != null)
            {
                //Using the ratio of crosshair position to screen resolution to find the upper left corner center of the rectangle _captureSize.
                Size resolution = _display.CurrentSetting.Resolution;
                GetCrosshairPosition(out int crosshair_PositionX, out int crosshair_PositionY);
                double ratioX = Convert.ToDouble(crosshair_PositionX) / Convert.ToDouble(_monitorResolution.Width);
                double ratioY = Convert.ToDouble(crosshair_PositionY) / Convert.ToDouble(_monitorResolution.Height);
                // Y uses the plain height ratio; only X is corrected for side bars, since scaling
                // here is driven by height.
                _startY = _display.CurrentSetting.Position.Y + Convert.ToInt16(resolution.Height * ratioY);

                //Case study: OSD Scaling is "Fit to Screen",
                //as long as monitor resolution stretched from 1920 to 3840 then may the width be out of boundary.
                double scaleMonitorToCurrentResolution = Convert.ToDouble(_monitorResolution.Height) / Convert.ToDouble(resolution.Height);
                double windowWidth = resolution.Width * scaleMonitorToCurrentResolution;
                double black = (Convert.ToDouble(_monitorResolution.Width) - windowWidth) / 2;
                double leftSpace = crosshair_PositionX - black;
                // A negative leftSpace puts the crosshair inside the side bar, where the bar
                // correction cannot apply, so X falls back to the plain width ratio.
                if (leftSpace >= 0)
                {
                    double tempWidth = leftSpace / scaleMonitorToCurrentResolution;
                    _startX = _display.CurrentSetting.Position.X + Convert.ToInt32(tempWidth);
                }
                else
                {
                    _startX = _display.CurrentSetting.Position.X + Convert.ToInt16(resolution.Width * ratioX);
                }
            }
        }

        /// <summary>
        /// Listed products read X and Y over VCP, each axis falling back to its last known value
        /// when the read fails; other products, and any axis reporting OSD_OPEN, use the centered
        /// position. For example, a 100-pixel default edge on 1920x1080 centers at (910, 490).
        /// </summary>
        private void GetCrosshairPosition(out int crosshairPositionX, out int crosshairPositionY)
        {
            switch (_displayProduct)
            {
                case DisplayProductEnum.P27h_3_Cascades:
                case DisplayProductEnum.Black_F27h_StandC:
                case DisplayProductEnum.Black_F27q_StandC:
                case DisplayProductEnum.Black_F32x_StandC:
                case DisplayProductEnum.Pico27h_ZeusS_EC75HS_D2QV:
                case DisplayProductEnum.P34hc:
                case DisplayProductEnum.Pico30h_ZeusS_EC77_1M7S:
                case DisplayProductEnum.Pico32q_ZeusS_KC79HS_315D:
                case DisplayProductEnum.Pico32h_ZeusS:
                case DisplayProductEnum.P38h_32_zeus:
                case DisplayProductEnum.Black_F32uq_StandC:
                case DisplayProductEnum.F32p_zeus:
                case DisplayProductEnum.VALVARA_32u_zeus:
                case DisplayProductEnum.P27u_G5_EC76RR1CT:
                    {
                        var result1 = MonitorVCPConfiguration.GetVCPValue(_handle, (uint)VCPCode.DynCrosshair_X) as uint?;
                        var result2 = MonitorVCPConfiguration.GetVCPValue(_handle, (uint)VCPCode.DynCrosshair_Y) as uint?;

                        if (result1 != null)
                        {
                            crosshairPositionX = Convert.ToInt32(result1.Value);
                            _dataPositionX = crosshairPositionX;
                        }
                        else
                        {
                            crosshairPositionX = _dataPositionX;
                        }

                        if (result2 != null)
                        {
                            crosshairPositionY = Convert.ToInt32(result2.Value);
                            _dataPositionY = crosshairPositionY;
                        }
                        else
                        {
                            crosshairPositionY = _dataPositionY;
                        }
                        break;
                    }
                default:
                    {
                        crosshairPositionX = (_monitorResolution.Width - DefaultCaptureSize.Width) / 2;
                        crosshairPositionY = (_monitorResolution.Height - DefaultCaptureSize.Height) / 2;
                        break;
                    }
            }

            if (crosshairPositionX == OSD_OPEN || crosshairPositionY == OSD_OPEN)
            {
                crosshairPositionX = (_monitorResolution.Width - DefaultCaptureSize.Width) / 2;
                crosshairPositionY = (_monitorResolution.Height - DefaultCaptureSize.Height) / 2;
            }
        }

        /// <summary>
        /// Writes the query, reads the state, and treats reply minus 2816 (0xB00, the offset
        /// SetCrosshairColor adds) as a palette index; reply 2818 gives entry 2. A failed read, an
        /// out-of-range index or an unlisted product yields white.
        /// </summary>
        private Color GetCurrentCrosshairColor()
        {
            Color defaultColor = Color.FromRgb(255, 255, 255);
            MonitorVCPConfiguration.SetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD, DCM_QUERY);
            var result = MonitorVCPConfiguration.GetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD) as uint?;

            if (result != null)
            {
                int ColorIndex;
                switch (_displayProduct)
                {
                    case DisplayProductEnum.P27h_3_Cascades:
                    case DisplayProductEnum.Black_F27h_StandC:
                    case DisplayProductEnum.Black_F27q_StandC:
                    case DisplayProductEnum.Black_F32x_StandC:
                    case DisplayProductEnum.Pico27h_ZeusS_EC75HS_D2QV:
                    case DisplayProductEnum.P34hc:
                    case DisplayProductEnum.Pico30h_ZeusS_EC77_1M7S:
                    case DisplayProductEnum.Pico32q_ZeusS_KC79HS_315D:
                    case DisplayProductEnum.Pico32h_ZeusS:
                    case DisplayProductEnum.P38h_32_zeus:
                    case DisplayProductEnum.Black_F32uq_StandC:
                    case DisplayProductEnum.F32p_zeus:
                    case DisplayProductEnum.VALVARA_32u_zeus:
                    case DisplayProductEnum.P27u_G5_EC76RR1CT:
                        ColorIndex = (int)result - 2816;
                        if ((ColorIndex >= 0) && (ColorIndex < _colorList.Count))
                        {
                            return _colorList.ElementAt((int)result - 2816);
                        }

                        return defaultColor;
                    default:
                        return defaultColor;
                }
            }

            return defaultColor;
        }

        /// <summary>
        /// Polls once a second, up to 200 times. OSD_OPEN, a failed read or a reply above 0xFFFF
        /// keeps polling; DCM_ENABLE restarts Run; a reply below DCM_ENABLE goes to the callback;
        /// any other reply ends polling without action.
        /// </summary>
        private async Task SyncCrosshairSettings()
        {
            int count = 0;
            while (count < 200)
            {
                await Task.Delay(DELAYTIME);
                count++;
                MonitorVCPConfiguration.SetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD, DCM_QUERY);
                var result = MonitorVCPConfiguration.GetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD) as uint?;
                if (result != null && result == OSD_OPEN)
                {
                    continue;
                }
                else if (result != null && result <= 0xFFFF)
                {
                    if (result.Value == DCM_ENABLE)
                    {
                        Run();
                        break;
                    }
                    else if (result.Value >= 0x0 && result.Value < DCM_ENABLE)
                    {
                        _osdOpenEvent.Invoke((uint)result.Value);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Parses each configured color string with the WPF ColorConverter; an empty list becomes
        /// null.
        /// </summary>
        private List<Color> GetColorList(DisplayProductEnum displayProduct)
        {
            List<Color> colorList = new List<Color>();
            foreach (string color in IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorDefaultConfigHelper.CrosshairColorList(displayProduct))
            {
                colorList.Add((Color)ColorConverter.ConvertFromString(color));
            }

            if (colorList.Count <= 0)
            {
                return null;
            }
            else
            {
                return colorList;
            }
        }

        /// <summary>
        /// Copies the capture rectangle from the desktop at _startX, _startY; on any failure it
        /// logs the rectangle and returns null so the loop takes its fallback path.
        /// </summary>
        private Bitmap CaptureScreen()
        {
            Bitmap screenShoot = new Bitmap(_captureSize.Width, _captureSize.Height);
            using (Graphics g = Graphics.FromImage(screenShoot))
            {
                try
                {
                    g.CopyFromScreen(_startX, _startY, 0, 0, screenShoot.Size, CopyPixelOperation.SourceCopy);
                }
                catch (Exception ex)
                {
                    this.LogError(
                        $"CaptureScreen error: {ex.Message}, _startX = {_startX}, _startY = {_startY}, BitmapSize: Width = {screenShoot.Size.Width}, Height = {screenShoot.Size.Height}");
                    return null;
                }
            }
            return screenShoot;
        }

        /// <summary>
        /// With a null palette, i &lt; null is false, so the result is an empty list.
        /// </summary>
        private List<double> GetLuminanceList(List<Color> colorList)
        {
            List<double> luminanceList = new List<double>();

            for (int i = 0; i < colorList?.Count; i++)
            {
                luminanceList.Add(GetLuminanceCoefficient(colorList[i]));
            }

            return luminanceList;
        }

        /// <summary>
        /// Weighted gamma-2.2 luminance: green is scaled by 1.5 and blue by 0.6 before the power,
        /// and the denominator makes white exactly 1 and black 0. Pure red gives about 0.547; the
        /// fine-tuned value raises that to the 1/8 power, about 0.927, pulling mid values toward 1.
        /// </summary>
        private double GetLuminanceCoefficient(Color color, bool needFineTune = true)
        {
            double red = Convert.ToDouble(color.R);
            double gree = Convert.ToDouble(color.G);
            double blue = Convert.ToDouble(color.B);

            double R = Math.Pow((red / 255), 2.2);
            double G = Math.Pow(((1.5 * gree) / 255), 2.2);
            double B = Math.Pow(((0.6 * blue) / 255), 2.2);
            double nominator = R + G + B;
            double denominator = 1 + Math.Pow(1.5, 2.2) + Math.Pow(0.6, 2.2);
            double luminanceI = Math.Pow(nominator / denominator, 1 / 2.2);
            double luminanceII = Math.Pow(luminanceI, 0.125);

            return needFineTune ? luminanceII : luminanceI;
        }

        /// <summary>
        /// Locks the bitmap as 32bppArgb, copies Stride * height bytes, sums B, G and R over each
        /// 4-byte pixel, and divides by the pixel count; 32-bit rows carry no padding, so every
        /// 4-byte step is a pixel. The int sums hold about 8.4 million pixels at 255 before
        /// overflowing.
        /// </summary>
        private Color GetAverageColor(Bitmap bitmap)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            int size = width * height;

            Rectangle rect = new Rectangle(0, 0, width, height);
            System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            int bytes = bitmapData.Stride * height; /* (width * height) * 4 = Blue + Green + Red + Alpha */
            byte[] rgbValues = new byte[bytes];
            Marshal.Copy(bitmapData.Scan0, rgbValues, 0, rgbValues.Length);
            bitmap.UnlockBits(bitmapData);

            int b = 0, g = 0, r = 0;
            for (int i = 0; i < rgbValues.Length; i += 4)
            {
                b += rgbValues[i];      /* Blue : Green : Red : Alpha = Index 0 : 1 : 2 : 3 */
                g += rgbValues[i + 1];  /* Blue : Green : Red : Alpha = Index 0 : 1 : 2 : 3 */
                r += rgbValues[i + 2];  /* Blue : Green : Red : Alpha = Index 0 : 1 : 2 : 3 */
            }


            // Alpha stays 0; callers read only R, G and B.
            return new Color
            {
                R = Convert.ToByte(r / size),
                G = Convert.ToByte(g / size),
                B = Convert.ToByte(b / size)
            };
        }

        /// <summary>
        /// Weighted Euclidean RGB distance; unweighted, black against white gives sqrt(3 * 255^2) ≈
        /// 441.7.
        /// </summary>
        private double GetColorDifference(Color color1, Color color2)
        {
            double r1 = Math.Pow(Math.Abs(color1.R - color2.R), 2);
            double g1 = Math.Pow(Math.Abs(color1.G - color2.G), 2);
            double b1 = Math.Pow(Math.Abs(color1.B - color2.B), 2);

            _coefficient_R = _perceptionEnhance ? 2 : 1;
            _coefficient_G = _perceptionEnhance ? 4 : 1;
            _coefficient_B = _perceptionEnhance ? 3 : 1;

            return Math.Sqrt(_coefficient_R * r1 + _coefficient_G * g1 + _coefficient_B * b1);
        }

        /// <summary>
        /// Returns the palette index that contrasts most with the sampled color, or -1 to leave the
        /// color as it is.
        /// </summary>
        private int GetProperColorIndex(Color color)
        {
            // A background whose plain luminance is above 0.8 counts as bright; then every
            // fine-tune coefficient is 1 and differences are compared unscaled.
            var isBrightColor = GetLuminanceCoefficient(color, false) > 0.8;
            var maxDifference = _perceptionEnhance ? MaxDifference_PerceptionEnhance : MaxDifference_Normal;
            Dictionary<int, double> differenceList = new Dictionary<int, double>();

            //Get color difference list.
            for (int i = 0; i < _colorList.Count; i++)
            {
                // On darker backgrounds each difference is scaled by that entry's fine-tuned
                // luminance, so brighter palette entries rank higher.
                differenceList.Add(i, GetColorDifference(_colorList[i], color) * GetFineTuneCoefficient(isBrightColor, _luminanceList[i]));
            }

            //Sort with the color difference from maximum to minimal.
            var sortedDifferenceList = differenceList.OrderByDescending(data => data.Value).ToList();

            //Eliminate the maximum difference between 0.9(extreme threshold) times the maximum difference of black and white colors.
            int count = 0;
            for (int i = 0; i < sortedDifferenceList.Count; i++)
            {
                // Only palette entry 0 can qualify here, and keys are unique, so at most the first
                // element is examined and count ends as 0 or 1.
                if (!IsBlackOrWhiteIndex(sortedDifferenceList[i].Key))
                {
                    break;
                }
                // For example, if entry 0 leads with ratio 0.7 and coefficient 1, then 0.7 < 0.9,
                // count becomes 1 and the runner-up is tested below instead.
                if ((sortedDifferenceList[i].Value / maxDifference) < ExtremeThreshold * GetFineTuneCoefficient(isBrightColor, _luminanceList[sortedDifferenceList[i].Key]))
                {
                    count++;
                }
            }

            // The candidate is accepted only if its normalized difference beats 0.5 times its
            // coefficient; otherwise -1 leaves the current color in place.
            return sortedDifferenceList[count].Value / maxDifference > Threshold * GetFineTuneCoefficient(isBrightColor, _luminanceList[sortedDifferenceList[count].Key])
                ? sortedDifferenceList[count].Key : -1;
        }

        /// <summary>
        /// Returns 1 for bright backgrounds, otherwise the palette entry's fine-tuned luminance.
        /// </summary>
        private double GetFineTuneCoefficient(bool isBrightColor, double luminanceCoefficient)
        {
            if (isBrightColor)
            {
                return 1d;
            }
            return luminanceCoefficient;
        }

        /// <summary>
        /// For listed products only index 0 is treated as black or white; for other products
        /// nothing is skipped.
        /// </summary>
        private bool IsBlackOrWhiteIndex(int index)
        {
            switch (_displayProduct)
            {
                case DisplayProductEnum.P27h_3_Cascades:
                case DisplayProductEnum.Black_F27h_StandC:
                case DisplayProductEnum.Black_F27q_StandC:
                case DisplayProductEnum.Black_F32x_StandC:
                case DisplayProductEnum.Pico27h_ZeusS_EC75HS_D2QV:
                case DisplayProductEnum.P34hc:
                case DisplayProductEnum.Pico30h_ZeusS_EC77_1M7S:
                case DisplayProductEnum.Pico32q_ZeusS_KC79HS_315D:
                case DisplayProductEnum.Pico32h_ZeusS:
                case DisplayProductEnum.P38h_32_zeus:
                case DisplayProductEnum.Black_F32uq_StandC:
                case DisplayProductEnum.F32p_zeus:
                case DisplayProductEnum.VALVARA_32u_zeus:
                case DisplayProductEnum.P27u_G5_EC76RR1CT:
                    if (index == 0)
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sends a new index only when it differs from _crosshairColor, which is updated before the
        /// monitor is asked.
        /// </summary>
        private void SetCrosshairColor(int index)
        {
            if (index == -1)
            {
                return;
            }

            if (_crosshairColor != _colorList[index])
            {
                _crosshairColor = _colorList[index];
                MonitorVCPConfiguration.SetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD, DCM_QUERY);
                var result = MonitorVCPConfiguration.GetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD) as uint?;
                if (result != null)
                {
                    // Enabled: writes index + 0xB00, so index 3 becomes 0xB03.
                    if (result.Value == DCM_ENABLE)
                    {
                        MonitorVCPConfiguration.SetVCPValue(_handle, (uint)VCPCode.DynCrosshair_OSD, (uint)(index + 0xB00));
                        return;
                    }
                    else if (result.Value != 0)
                    {
                        // Any other non-zero state: after one second the loop is stopped and
                        // SyncCrosshairSettings waits for the monitor to report a usable state. A
                        // zero or failed read sends nothing, yet _crosshairColor already holds the
                        // new color, so it is not sent again until a different color is picked.
                        Task.Run(async () =>
                        {
                            await Task.Delay(DELAYTIME);
                            Stop();
                            await SyncCrosshairSettings();
                        });
                    }
                }
            }
        }

        private Size GetCaptureSize()
        {
            return _display != null ? GetProductSize(_displayProduct, _display.CurrentSetting.Resolution) : DefaultCaptureSize;
        }

        /// <summary>
        /// Scales the default edge by the larger of the current-to-native width and height ratios,
        /// so the square covers the same panel area. A 2560x1440 product at 1920x1200 gives ratios
        /// 0.75 and 0.833, so the edge becomes 0.833 times the default; at native resolution or for
        /// an unlisted product the default is returned.
        /// </summary>
        private Size GetProductSize(DisplayProductEnum displayProduct, Size currentResolution)
        {
            switch (displayProduct)
            {
                case DisplayProductEnum.P27h_3_Cascades:
                case DisplayProductEnum.Black_F27h_StandC:
                case DisplayProductEnum.Black_F27q_StandC:
                case DisplayProductEnum.Black_F32x_StandC:
                    if (currentResolution.Width != MonitorResolution.FullHighDefinition.Width || currentResolution.Height != MonitorResolution.FullHighDefinition.Height)
                    {
                        var ratioX = Convert.ToDouble(currentResolution.Width) / Convert.ToDouble(MonitorResolution.FullHighDefinition.Width);
                        var ratioY = Convert.ToDouble(currentResolution.Height) / Convert.ToDouble(MonitorResolution.FullHighDefinition.Height);
                        var cropping = Convert.ToInt32(Math.Max(DefaultCaptureSize.Width * ratioX, DefaultCaptureSize.Height * ratioY));
                        return new Size(cropping, cropping);
                    }
                    break;

                case DisplayProductEnum.Pico27h_ZeusS_EC75HS_D2QV:
                case DisplayProductEnum.P34hc:
                case DisplayProductEnum.Pico30h_ZeusS_EC77_1M7S:
                case DisplayProductEnum.Pico32q_ZeusS_KC79HS_315D:
                case DisplayProductEnum.Pico32h_ZeusS:
                case DisplayProductEnum.P27u_G5_EC76RR1CT:
                    if (currentResolution.Width != MonitorResolution.WideQuadHighDefinition.Width || currentResolution.Height != MonitorResolution.WideQuadHighDefinition.Height)
                    {
                        var ratioX = Convert.ToDouble(currentResolution.Width) / Convert.ToDouble(MonitorResolution.WideQuadHighDefinition.Width);
                        var ratioY = Convert.ToDouble(currentResolution.Height) / Convert.ToDouble(MonitorResolution.WideQuadHighDefinition.Height);
                        var cropping = Convert.ToInt32(Math.Max(DefaultCaptureSize.Width * ratioX, DefaultCaptureSize.Height * ratioY));
                        return new Size(cropping, cropping);
                    }
                    break;

                case DisplayProductEnum.Black_F32uq_StandC:
                case DisplayProductEnum.F32p_zeus:
                case DisplayProductEnum.VALVARA_32u_zeus:
                    if (currentResolution.Width != MonitorResolution.Resolution_4K.Width || currentResolution.Height != MonitorResolution.Resolution_4K.Height)
                    {
                        var ratioX = Convert.ToDouble(currentResolution.Width) / Convert.ToDouble(MonitorResolution.Resolution_4K.Width);
                        var ratioY = Convert.ToDouble(currentResolution.Height) / Convert.ToDouble(MonitorResolution.Resolution_4K.Height);
                        var cropping = Convert.ToInt32(Math.Max(DefaultCaptureSize.Width * ratioX, DefaultCaptureSize.Height * ratioY));
                        return new Size(cropping, cropping);
                    }
                    break;

                case DisplayProductEnum.P38h_32_zeus:
                    if (currentResolution.Width != MonitorResolution.UltraWideQuadHighDefinition.Width || currentResolution.Height != MonitorResolution.UltraWideQuadHighDefinition.Height)
                    {
                        var ratioX = Convert.ToDouble(currentResolution.Width) / Convert.ToDouble(MonitorResolution.UltraWideQuadHighDefinition.Width);
                        var ratioY = Convert.ToDouble(currentResolution.Height) / Convert.ToDouble(MonitorResolution.UltraWideQuadHighDefinition.Height);
                        var cropping = Convert.ToInt32(Math.Max(DefaultCaptureSize.Width * ratioX, DefaultCaptureSize.Height * ratioY));
                        return new Size(cropping, cropping);
                    }
                    break;

                default:
                    return DefaultCaptureSize;

            }
            return DefaultCaptureSize;
        }
    }
}

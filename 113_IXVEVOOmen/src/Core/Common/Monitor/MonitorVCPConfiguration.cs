/*
 * Reads and writes monitor settings over DDC/CI by calling two Gdi32 VCP entry points on a
 * physical-monitor handle, and converts between the app's enums, colors and dictionaries and the
 * raw numbers each feature uses. Setters pass through SetVCPValue, and most of them await a fixed
 * pause afterwards. Most getters pass through GetVCPValue, which retries failed reads. Many
 * getters first write a query word to a shared code: 0x8000 plus a sub-feature band in the high
 * byte. They then read back a reply in the same band without the 0x8000 bit. Older models take
 * separate branches, chosen by an isOldVer flag or by the Old*Ver product checks.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Screen = System.Windows.Forms.Screen;
using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.LightingMode;


namespace IXVEVO.Omen.Core.Common.Monitor
{
    /// <summary>
    /// The class holds only constants, so the handle passed to each call is the only state. A null
    /// handle makes writes end with ObjectNameNotFound and reads yield null; neither throws.
    /// </summary>
    public static class MonitorVCPConfiguration
    {
        /// <summary>
        /// Default pause in milliseconds that the async setters await after each write. Callers can
        /// pass their own delayTime to change it.
        /// </summary>
        private const int _delayTime = 80;
        /// <summary>
        /// Top of the LED brightness scale that SetLEDBrightnessLevel spreads levels over; see the
        /// worked numbers there.
        /// </summary>
        private const int _maxLEDBrightness = 10;
        /// <summary>
        /// Reading treated as "no valid value". Getters compare against it and return null, or
        /// stop, instead of passing it on.
        /// </summary>
        private const uint VCP_DEFAULT = 0xAAAA;

        /// <summary>
        /// Writes one VCP code on a physical-monitor handle. The returned NtStatus is the only
        /// success signal that callers check.
        /// </summary>
        [DllImport("Gdi32.dll", SetLastError = true)]
        private static extern NtStatus DDCCISetVCPFeature(IntPtr physicalMonitorHandle, uint dwVCPCode, uint dwNewValue);

        /// <summary>
        /// Reads one VCP code, yielding its type, its current value and its maximum value.
        /// </summary>
        [DllImport("Gdi32.dll", SetLastError = true)]
        private static extern NtStatus DDCCIGetVCPFeature(IntPtr physicalMonitorHandle, uint dwVCPCode, out uint vcpCodeType, out uint pdwCurrentValue, out uint pdwMaximumValue);

        /// <summary>
        /// Pass-through with no logging, null check or retry. SetVCPValue adds those around it.
        /// </summary>
        public static NtStatus SetVCPFeature(IntPtr ptr, uint dwVCPCode, uint dwNewValue)
        {
            return DDCCISetVCPFeature(ptr, dwVCPCode, dwNewValue);
        }

        /// <summary>
        /// Wraps the native read, discards the code type and returns the status unchanged. It does
        /// not retry; GetVCPValue and GetVCPValueAndMaxValue add retries on top.
        /// </summary>
        public static NtStatus GetVCPFeature(IntPtr ptr, uint dwVCPCode, out uint currentValue, out uint maxValue)
        {
            uint vcptype = 0;
            maxValue = currentValue = 0;
            return DDCCIGetVCPFeature(ptr, dwVCPCode, out vcptype, out currentValue, out maxValue);
        }

        /// <summary>
        /// Makes a single attempt with no retry. It returns ObjectNameNotFound when the handle is
        /// null and keeps that status if the native call throws. Any non-success is logged, and
        /// exceptions from the call are caught. Setters ignore the returned status and carry on.
        /// </summary>
        public static NtStatus SetVCPValue(IntPtr? monitorHandler, uint code, uint data)
        {
            var nsRet = NtStatus.ObjectNameNotFound;
            try
            {
                if (monitorHandler != null)
                {
                    nsRet = SetVCPFeature(monitorHandler.Value, code, data);

                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error(ex.ToString());

            }

            if (nsRet != NtStatus.Success)
            {

                OMENEventSource.Log.Error("Set VCP Value");

            }

            return nsRet;


        }

        /// <summary>
        /// Returns the current value boxed as a uint, or null when the handle is null or every
        /// attempt fails. Callers test the result with "is uint" or "as uint?". The maximum value
        /// is read but dropped.
        /// </summary>
        public static object GetVCPValue(IntPtr? monitorHandler, uint code)
        {
            var vcpCode = code;
            uint currentValue = 0;
            uint maxValue = 0;
            var nsRet = NtStatus.ObjectNameNotFound;

            var count = 0;
            // Makes up to six attempts, because count runs from 0 to 5 and the loop repeats while
            // count <= 5. Each failed attempt logs and then blocks the calling thread for 50 ms. A
            // monitor that never answers therefore costs about 300 ms of waiting per read.
            do
            {
                try
                {
                    // A null handle breaks out at once without waiting. nsRet stays
                    // ObjectNameNotFound, so null is returned.
                    if (monitorHandler != null)
                    {
                        nsRet = GetVCPFeature(monitorHandler.Value, vcpCode, out currentValue, out maxValue);

                    }
                    else
                    {
                        OMENEventSource.Log.Error($@"monitorHandler is null.");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // An exception leaves nsRet at its previous value. On the first pass that
                    // value is ObjectNameNotFound, so the attempt counts as failed and is retried.
                    OMENEventSource.Log.Error(ex.ToString());

                }

               if (nsRet != NtStatus.Success)
                {
                    OMENEventSource.Log.Error($@"Get VCP Value, code: {code.ToString("X")}, resultState: {nsRet}, _currentValue: {currentValue.ToString("X")}, _maxValue: {maxValue.ToString("X")}, count: {count.ToString()}");
                    Task.Delay(50).Wait();
                }

                count += 1;

            } while (nsRet != NtStatus.Success && count <= 5);

            if (nsRet != NtStatus.Success)
                return null;

            return currentValue;

        }

        /// <summary>
        /// Uses the same retry loop as GetVCPValue, but reports success as a bool and returns both
        /// current and maximum through the ref parameters. On a null handle the loop breaks before
        /// any read, so the parameters keep the caller's values and the method returns false.
        /// </summary>
        public static bool GetVCPValueAndMaxValue(IntPtr? monitorHandler, uint code, ref uint currentValue, ref uint maxValue)
        {
            var vcpCode = code;
            var nsRet = NtStatus.ObjectNameNotFound;

            var count = 0;
            do
            {
                try
                {
                    if (monitorHandler != null)
                    {
                        nsRet = GetVCPFeature(monitorHandler.Value, vcpCode, out currentValue, out maxValue);

                    }
                    else
                    {
                        OMENEventSource.Log.Error($@"monitorHandler is null.");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error(ex.ToString());

                }

               if (nsRet != NtStatus.Success)
                {
                    OMENEventSource.Log.Error($@"Get VCP Value, code: {code.ToString("X")}, resultState: {nsRet}, currentValue: {currentValue.ToString("X")}, maxValue: {maxValue.ToString("X")}, count: {count.ToString()}");
                    Task.Delay(50).Wait();
                }

                count += 1;

            } while (nsRet != NtStatus.Success && count <= 5);

            if (nsRet != NtStatus.Success)
                return false;

            return true;

        }

        #region Setting

        /// <summary>
        /// Writes the level's numeric value to 0xEE, the code that GetHPEnhanceLevelData reads on
        /// newer models.
        /// </summary>
        public static async Task SetHPEnhanceLevel(HPEnhanceLevel level, IntPtr? handle = null, int delayTime = _delayTime)
        {
            uint value = (uint)level;
            var vcpCode = 0xEEu;
            SetVCPValue(handle, vcpCode, value);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Looks up the monitor's number for the mode in pDictionary and writes it to 0xDC. A mode
        /// missing from the dictionary sends 0, because TryGetValue leaves value at its default.
        /// </summary>
        public static async Task SetPictureData(Dictionary<PictureModes, int> pDictionary, PictureModes mode, HPEnhanceLevel Level, IntPtr? handle = null, int delayTime = _delayTime)
        {
            int value = 0;
            pDictionary.TryGetValue(mode, out value);
            var vcpCode = 0xDCu;

            SetVCPValue(handle, vcpCode, (uint)value);
            await Task.Delay(delayTime);

            if (mode == (PictureModes)_maxLEDBrightness)
                await SetHPEnhanceLevel(Level, handle, delayTime);

        }

        /// <summary>
        /// The three gain setters write the raw integer to 0x16, 0x18 and 0x1A without a range
        /// check. A negative value wraps when cast to uint.
        /// </summary>
        public static async Task SetGainR(int value, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0x16u;
            SetVCPValue(handle, vcpCode, (uint)value);
            await Task.Delay(delayTime);
        }

        public static async Task SetGainG(int value, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0x18u;
            SetVCPValue(handle, vcpCode, (uint)value);
            await Task.Delay(delayTime);
        }

        public static async Task SetGainB(int value, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0x1Au;
            SetVCPValue(handle, vcpCode, (uint)value);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// The gain getters read the same codes directly, with no query write first. They return
        /// null when the read fails or yields VCP_DEFAULT.
        /// </summary>
        public static int? GetGainR(IntPtr? handle = null)
        {
            var vcpCode = 0x16u;
            if (GetVCPValue(handle, vcpCode) is uint x && x != VCP_DEFAULT)
            {
                return (int)x;
            }

            return null;
        }

        public static int? GetGainG(IntPtr? handle = null)
        {
            var vcpCode = 0x18u;
            if (GetVCPValue(handle, vcpCode) is uint x && x != VCP_DEFAULT)
            {
                return (int)x;
            }

            return null;
        }

        public static int? GetGainB(IntPtr? handle = null)
        {
            var vcpCode = 0x1Au;
            if (GetVCPValue(handle, vcpCode) is uint x && x != VCP_DEFAULT)
            {
                return (int)x;
            }

            return null;
        }

        // GetGain --- Section End        

        public static PictureModes GetDefaultPicture(DisplayProductEnum dPE, Dictionary<PictureModes, int> pDictionary, IntPtr? handle = null)
        {
            var vcpCode = 0xDCu;
            // The product's configured default is the fallback when the read fails or the reading
            // matches no dictionary value.
            PictureModes result = AccessoryMonitorDefaultConfigHelper.PictureDefaultConfiguration(dPE);

            // Writes the query 0x8100 before reading 0xDC, then matches the reply against the
            // dictionary's values. When several entries share a value, the first one found in
            // enumeration order wins.
            SetVCPValue(handle, vcpCode, 0x8100);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                foreach (var item in pDictionary)
                {
                    if (item.Value == x)
                    {
                        result = item.Key;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Contrast and brightness pass the integer straight to 0x12 and 0x10 without a range
        /// check. GetContrast and GetBrightness read the same codes.
        /// </summary>
        public static async Task SetDisplayContrast(int contrast, IntPtr? handle = null, int delayTime = _delayTime)
        {
            SetVCPValue(handle, 0x12, (uint)contrast);
            await Task.Delay(delayTime);
        }

        public static async Task SetDisplayBrightness(int brightness, IntPtr? handle = null, int delayTime = _delayTime)
        {
            SetVCPValue(handle, 0x10, (uint)brightness);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Sends the enum value plus one, so a value of 0 goes out as 1. GetResponseTime's newer
        /// table therefore starts at 1.
        /// </summary>
        public static async Task SetResponseTime(ResponseTime responseTime, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0xEBu;
            var value = (uint)responseTime + 1;
            SetVCPValue(handle, vcpCode, value);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Skips the write when the monitor already reports the wanted state. Otherwise it picks
        /// the encoding from the reading: a reply of 6 or more selects the encoding that adds 6 to
        /// the status's numeric value.
        /// </summary>
        public static async Task SetAdaptiveSyncStatus(OnOffSwitch status, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var isOldVer = false;
            var adaptiveSyncStatusCode = (uint)(4 + 2);
            var vcpCode = 0xECu;
            SetVCPValue(handle, vcpCode, 0x8000);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                // Readings 0 and 6 both count as Off, and any other reading counts as On. For
                // example, a reading of 7 sets isOldVer and gives tmp = On.
                isOldVer = x < adaptiveSyncStatusCode ? false : true;
                OnOffSwitch tmp;
                if (x == 0 || x == (uint)adaptiveSyncStatusCode)
                {
                    tmp = OnOffSwitch.Off;
                }
                else
                {
                    tmp = OnOffSwitch.On;
                }

                // Returning here also skips the delay, since nothing was sent.
                if (status == tmp)
                {
                    return;
                }
            }

            // If the read failed, isOldVer stays false and the plain status value is written.
            if (isOldVer)
            {
                SetVCPValue(handle, vcpCode, (uint)status + adaptiveSyncStatusCode);
            }
            else
            {
                SetVCPValue(handle, vcpCode, (uint)status);
            }

            await Task.Delay(delayTime);
        }

        public static async Task SetMPRT(MPRTLevel level, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0xE9u;
            // Off is sent as 0 and every other level as its enum value plus 2; GetMPRT decodes
            // 3..7, so Lv01..Lv05 are expected to be 1..5.
            var value = (uint)(level == MPRTLevel.Off ? 0 : (uint)level + 2);
            SetVCPValue(handle, vcpCode, value);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Edge enhancement shares 0xE9 with MPRT and shadow boosting, and is selected by the 0x300
        /// band. The written value is 0x301 plus the switch value. GetEdgePrecision expects 0x301
        /// for Off and 0x302 for On.
        /// </summary>
        public static async Task SetEdgeEnhancement(OnOffSwitch status, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0xE9u;
            var iniCode = 0x301u;
            SetVCPValue(handle, vcpCode, (uint)status + iniCode);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Uses the 0x400 band of 0xE9 plus the switch value. GetShadowVision expects 0x400 for Off
        /// and 0x401 for On.
        /// </summary>
        public static async Task SetShadowBoosting(OnOffSwitch status, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0xE9u;
            var iniCode = 0x400u;
            SetVCPValue(handle, vcpCode, (uint)status + iniCode);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Builds a value in the 0x200 band from the location's numeric value: num = value - 1, and
        /// then num / 2 + num % 2 is added to 0x200. For a location value of 2, num = 1, so the
        /// result is 0 + 1 + 0x200 = 0x201.
        /// </summary>
        public static async Task SetFPSCounterLocation(FPSCounterLocation location, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0xF4u;
            var iniCode = 0x200u;
            var num = (int)location - 1;
            var first = (uint)num / 2;
            var second = (uint)num % 2;
            var value = first + second + iniCode;
            SetVCPValue(handle, vcpCode, value);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Writes the bare switch value with no band offset. The newer branch of
        /// GetFPSCounterStatus accepts only 0 or 1 back.
        /// </summary>
        public static async Task SetFPSCounterStatus(OnOffSwitch status, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0xF4u;
            SetVCPValue(handle, vcpCode, (uint)(status));
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Sends 0x100 plus the position of the color's text in colorList, using an exact string
        /// comparison with Color.ToString(). A color not in the list gives FindIndex -1, and
        /// unchecked uint arithmetic wraps that to 0xFF.
        /// </summary>
        public static async Task SetFPSCounterColor(List<string> colorList, Color color, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0xF4u;
            var iniCode = 0x100u;
            var value = (uint)colorList.FindIndex(str => str == color.ToString()) + iniCode;
            SetVCPValue(handle, vcpCode, value);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Uses the same index scheme as SetFPSCounterColor, but in the 0xB00 band. The newer
        /// branch of GetCrosshairColor decodes it with the same offset.
        /// </summary>
        public static async Task SetCrosshairColor(List<string> colorList, Color color, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0xF4u;
            var iniCode = 0xB00u;
            var value = (uint)colorList.FindIndex(str => str == color.ToString()) + iniCode;
            SetVCPValue(handle, vcpCode, value);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Sends 0xA00 plus the switch value. The newer branch of GetCrosshairStatus maps 2560
        /// (0xA00) and 2561 (0xA01) back.
        /// </summary>
        public static async Task SetCrosshairStatus(OnOffSwitch status, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var vcpCode = 0xF4u;
            var iniCode = 0xA00u;
            SetVCPValue(handle, vcpCode, (uint)status + iniCode);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// X and Y go to separate codes, 0xE4 and 0xE5, each followed by its own pause, so the call
        /// waits twice.
        /// </summary>
        public static async Task SetCrosshairPosition(int position_X, int position_Y, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var const_Range_X = 0xE4u;
            SetVCPValue(handle, const_Range_X, (uint)(position_X));
            await Task.Delay(delayTime);

            var const_Range_Y = 0xE5u;
            SetVCPValue(handle, const_Range_Y, (uint)(position_Y));
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Packs the enabled styles into a bit mask with GetStyleCode and sends it in the 0x1100
        /// band. For example, with the first and third styles on, the mask is 0b101 = 5 and the
        /// value sent is 0x1105.
        /// </summary>
        public static async Task SetCrosshairStyle(Dictionary<CrosshairStyle, bool> styleTable, IntPtr? handle = null, int delayTime = _delayTime)
        {
            uint code = GetStyleCode(styleTable);

            var vcpCode = 0xF4u;
            var iniCode = 0x1100u;
            SetVCPValue(handle, vcpCode, code + iniCode);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Sends each value from GetLightingCommandCode, in list order, to the zone's code: 0xE2
        /// for Zone1, 0xE3 for any other zone. It pauses after each value. The last value of each
        /// list is the reply GetLightingMode matches on readback.
        /// </summary>
        public static async Task SetMonitorLightingInfo(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone, DisplayProductEnum displayProduct, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var codeList = GetLightingCommandCode(lightingInfo, displayProduct);
            var vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xE3);
            foreach (var code in codeList)
            {
                SetVCPValue(handle, vcpCode, code);
                await Task.Delay(delayTime);
            }
        }

        /// <summary>
        /// Applies the lighting mode first and the LED brightness second, so brightness is written
        /// after the mode codes.
        /// </summary>
        public static async Task SetMonitorLightingInfo(AccessoryMonitorLightingInfo lightingInfo, uint level, LightingZone zone, DisplayProductEnum displayProduct, IntPtr? handle = null, int delayTime = _delayTime)
        {
            await SetMonitorLightingInfo(lightingInfo, zone, displayProduct, handle, _delayTime);

            await SetLEDBrightnessLevel(level, zone, handle, delayTime);
        }

        /// <summary>
        /// Maps a level onto the 0..10 scale as 10 * (level + 1) / 4, rounded half away from zero,
        /// and sends it in the 0x800 band. Levels 0, 1, 2 and 3 give 2.5→3, 5, 7.5→8 and 10, that
        /// is 0x803, 0x805, 0x808 and 0x80A. GetLedBrightness strips 0x800, so it returns 3, 5, 8
        /// or 10 rather than the level.
        /// </summary>
        public static async Task SetLEDBrightnessLevel(uint level, LightingZone zone, IntPtr? handle = null, int delayTime = _delayTime)
        {
            uint vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xE3);

            double value = _maxLEDBrightness * (double)(level + 1) / 4;

            uint filter = 0x800u + (uint)Math.Round(value, MidpointRounding.AwayFromZero);
            SetVCPValue(handle, vcpCode, filter);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Sends 0xC01 plus the switch value. GetApplyAllZonesStatus reads 0xC02 as true and 0xC01
        /// as false.
        /// </summary>
        public static async Task LightingApplyAllZone(LightingZone zone, bool status, IntPtr? handle = null, int delayTime = _delayTime)
        {
            uint vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xE3);

            var parameter = status ? OnOffSwitch.On : OnOffSwitch.Off;

            var iniCode = 0xC01u + (uint)parameter;

            SetVCPValue(handle, vcpCode, iniCode);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Turns a lighting setting into the ordered list of values that SetMonitorLightingInfo
        /// sends. Data is cast with "as" and used without a null check, so it must be an
        /// AnimationInfo for Breath and a ColorDataInfo for Static. A mode outside the four cases,
        /// or an effect outside the listed ones, yields a shorter or empty list.
        /// </summary>
        public static List<uint> GetLightingCommandCode(AccessoryMonitorLightingInfo lightingInfo, DisplayProductEnum displayProduct)
        {
            var result = new List<uint>();

            switch (lightingInfo.Mode)
            {
                case LightingMode.Breath:
                    var breathData = lightingInfo.Data as AnimationInfo;
                    switch (breathData.Effect)
                    {
                        case AnimationEffect.Random:
                            // Random flow first sends a product-specific code looked up by the
                            // speed, then the mode value 0xE01.
                            result.Add(AccessoryMonitorDefaultConfigHelper.RandomColorSpeedCode(displayProduct)[breathData.Speed]);
                            result.Add(0xE01u);
                            break;
                        // Both blink speeds send the same 0x101. GetLightingMode reports that
                        // value back as BlinkFast.
                        case AnimationEffect.Blink://slow blink
                        case AnimationEffect.BlinkFast://fast blink
                            result.Add(0x101u);
                            break;
                        case AnimationEffect.Pulse:
                            // The speed is halved by integer division into the 0x400 band, before
                            // the mode value 0x301. For example, a speed value of 4 gives 0x402,
                            // which GetBreathingSpeed reads as Fast.
                            result.Add(0x400u + (uint)breathData.Speed / 2);
                            result.Add(0x301u);

                            break;
                    }
                    break;
                case LightingMode.Static:
                    var data = lightingInfo.Data as ColorDataInfo;
                    if (data.IsCustomColor)
                    {
                        // The custom slot sits one past the product's preset colors; with 8
                        // presets it is 0x608. GetLedStaticColor detects it with the same 0x600 +
                        // count, so the two must count the same list.
                        uint customColorCode = (uint)(0x600 + AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(displayProduct).Count);
                        result.Add(customColorCode);

                        // Each channel byte goes in its own band. GetLedStaticColor reads the
                        // channels back with queries 0x8900, 0x8A00 and 0x8B00 and subtracts these
                        // same offsets.
                        result.Add(0x900u + data.CustomColor.R);
                        result.Add(0xA00u + data.CustomColor.G);
                        result.Add(0xB00u + data.CustomColor.B);
                    }
                    else
                    {
                        // A preset sends 0x600 plus its list index. A color missing from the list
                        // gives -1, so 0x5FF is sent.
                        result.Add((uint)(AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(displayProduct).FindIndex(str => str == data.ColorInfo.ToString()) + 0x600));
                    }

                    // 0xD01 closes every Static list, whether the color is custom or preset.
                    // GetLightingMode probes for it with query 0x8D00.
                    result.Add(0xD01u);

                    break;
                case LightingMode.Solid:
                    result.Add(0x501u);
                    break;
                case LightingMode.Disable:
                    // The listed products take 1 for disabled lighting, and every other product
                    // takes 0.
                    var ignore = new List<DisplayProductEnum>() { DisplayProductEnum.QuadZero, DisplayProductEnum.X27QuadZeroScreen, DisplayProductEnum.X32QuadZeroScreen, DisplayProductEnum.X27fQuadZeroScreen, DisplayProductEnum.X32fQuadZeroScreen };
                    if (ignore.Contains(displayProduct))
                    {
                        result.Add(1u);
                    }
                    else
                    {
                        result.Add(0u);
                    }
                    break;
            }

            return result;

        }
        #endregion // Setting

        #region Monitor detail

        /// <summary>
        /// Returns the first dictionary key whose value equals the 0xDC reading. It returns null
        /// when the read fails or no value matches.
        /// </summary>
        public static PictureModes? GetPictureData(Dictionary<PictureModes, int> pDictionary, IntPtr? handle = null, bool isOldVer = false)
        {
            PictureModes? picMode = null;
            var vcpCode = 0xDCu;
            // Newer firmware needs the query write 0x8000 before the read, while older firmware is
            // read directly.
            if (!isOldVer)
            {
                SetVCPValue(handle, vcpCode, 0x8000);
            }

            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                foreach (var item in pDictionary)
                {
                    if (item.Value == x)
                    {
                        picMode = item.Key;
                        break;
                    }
                }
            }

            return picMode;
        }

        /// <summary>
        /// Older models keep the level under 0xDD and newer ones under 0xEE, and both are read
        /// without a query write. Only readings 1, 2 and 3 map to a level; anything else yields
        /// null.
        /// </summary>
        public static HPEnhanceLevel? GetHPEnhanceLevelData(IntPtr? handle = null, bool isOldVer = false)
        {
            HPEnhanceLevel? result = null;
            var vcpCode = isOldVer ? 0xDDu : 0xEEu;
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                switch (x)
                {
                    case 1: result = HPEnhanceLevel.LOW; break;
                    case 2: result = HPEnhanceLevel.MEDIUM; break;
                    case 3: result = HPEnhanceLevel.HIGH; break;
                }
            }

            return result;

        } // GetHPEnhanceLevelData - End

        /// <summary>
        /// Reads 0x10 directly, without a query write, and returns null on failure or on the
        /// VCP_DEFAULT sentinel.
        /// </summary>
        public static int? GetBrightness(IntPtr? handle = null)
        {
            var vcpCode = 0x10u;
            if (GetVCPValue(handle, vcpCode) is uint x && x != VCP_DEFAULT)
            {
                return (int)x;
            }

            return null;

        } // GetBrightness - End

        /// <summary>
        /// Same pattern as GetBrightness, on code 0x12.
        /// </summary>
        public static int? GetContrast(IntPtr? handle = null)
        {
            var vcpCode = 0x12u;
            if (GetVCPValue(handle, vcpCode) is uint x && x != VCP_DEFAULT)
            {
                return (int)x;
            }

            return null;

        } // GetContrast - End

        /// <summary>
        /// Writes the query 0x8400 to 0xE9 and expects 0x400 (Off) or 0x401 (On) back. Any other
        /// reading, or a failed read, yields null.
        /// </summary>
        public static OnOffSwitch? GetShadowVision(IntPtr? handle = null)
        {
            OnOffSwitch? result = null;
            var vcpCode = 0xE9u;
            var shadowVisionNotReady = 0x8400u;
            var shadowVisionOff = 0x400u;
            var shadowVisionOn = 0x401u;

            SetVCPValue(handle, vcpCode, shadowVisionNotReady);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                if (x == shadowVisionOff)
                {
                    result = OnOffSwitch.Off;
                }
                else if (x == shadowVisionOn)
                {
                    result = OnOffSwitch.On;
                }
            }

            return result;

        } // GetShadowVision - End
        /// <summary>
        /// Same pattern in the 0x300 band of 0xE9: the query is 0x8300, and the replies are 0x301
        /// for Off and 0x302 for On.
        /// </summary>
        public static OnOffSwitch? GetEdgePrecision(IntPtr? handle = null)
        {
            OnOffSwitch? result = null;
            var vcpCode = 0xE9u;
            var edgeStateNotReady = 0x8300u;
            var edgeStateOff = 0x301u;
            var edgeStateOn = 0x302u;

            SetVCPValue(handle, vcpCode, edgeStateNotReady);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                if (x == edgeStateOn)
                {
                    result = OnOffSwitch.On;
                }
                else if (x == edgeStateOff)
                {
                    result = OnOffSwitch.Off;
                }
            }

            return result;

        } // GetEdgePrecision - End

        /// <summary>
        /// Uses one of two encodings. Older models read 0xE3 directly with values 0..3. Newer ones
        /// are queried on 0xEB with 0x8000 and answer 1..5, the encoding that SetResponseTime
        /// writes. A reading outside the active table gives null.
        /// </summary>
        public static ResponseTime? GetResponseTime(IntPtr? handle = null, bool isOldVer = false)
        {
            ResponseTime? result = null;
            uint? responseTimeValue = null;
            Dictionary<uint, ResponseTime> responseTimeTable;
            if (isOldVer)
            {
                responseTimeValue = GetVCPValue(handle, 0xE3) as uint?;
                responseTimeTable = new Dictionary<uint, ResponseTime>()
                {
                    { 0, ResponseTime.Off},
                    { 1, ResponseTime.Fast},
                    { 2, ResponseTime.Faster},
                    { 3, ResponseTime.Fastest}
                };
            }
            else
            {
                var vcpCode = 0xEBu;
                SetVCPValue(handle, vcpCode, 0x8000);
                responseTimeValue = GetVCPValue(handle, vcpCode) as uint?;
                responseTimeTable = new Dictionary<uint, ResponseTime>()
                {
                    { 1, ResponseTime.Off},
                    { 2, ResponseTime.Fast},
                    { 3, ResponseTime.Faster},
                    { 4, ResponseTime.Fastest},
                    { 5, ResponseTime.Standard}
                };
            }

            if (responseTimeValue != null && responseTimeTable.ContainsKey(responseTimeValue.Value))
            {
                result = responseTimeTable[responseTimeValue.Value];
            }

            return result;

        } // GetResponseTime - End

        /// <summary>
        /// Queries 0xE9 with 0x8000. A failed read, or any reading not in the mapping below, yields
        /// null.
        /// </summary>
        public static MPRTLevel? GetMPRT(IntPtr? handle = null)
        {
            MPRTLevel? result = null;
            var infoNotReady = 0x8000u;
            var vcpCode = 0xE9u;
            SetVCPValue(handle, vcpCode, infoNotReady);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                switch (x)
                {
                    case 0:
                        result = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.MPRTLevel.Off;
                        break;
                    case 3:
                        result = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.MPRTLevel.Lv01;
                        break;
                    case 4:
                        result = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.MPRTLevel.Lv02;
                        break;
                    case 5:
                        result = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.MPRTLevel.Lv03;
                        break;
                    case 6:
                        result = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.MPRTLevel.Lv04;
                        break;
                    case 7:
                        result = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.MPRTLevel.Lv05;
                        break;
                }

            }
            return result;

        } // GetMPRT - End


        /// <summary>
        /// Older models read 0xF4 directly as 0 or 1. Newer ones need the query 0x8A00 first and
        /// answer 0xA00 or 0xA01. Both branches read from 0xF4.
        /// </summary>
        public static OnOffSwitch? GetCrosshairStatus(IntPtr? handle = null, bool isOldVer = false)
        {
            OnOffSwitch? result = null;
            Dictionary<uint, OnOffSwitch> crosshairTable;
            if (isOldVer)
            {
                crosshairTable = new Dictionary<uint, OnOffSwitch>()
                {
                    { 0, OnOffSwitch.Off },
                    { 1, OnOffSwitch.On },
                };
            }
            else
            {
                var crosshairNotReady = 0x8A00u;
                SetVCPValue(handle, 0xF4, crosshairNotReady);

                crosshairTable = new Dictionary<uint, OnOffSwitch>()
                {
                    { 2561, OnOffSwitch.On },
                    { 2560, OnOffSwitch.Off },
                };
            }

            var inputValue = GetVCPValue(handle, 0xF4) as uint?;
            if (inputValue != null && crosshairTable.ContainsKey(inputValue.Value))
            {
                result = crosshairTable[inputValue.Value];
            }

            return result;

        } // GetCrosshairStatus - End

        /// <summary>
        /// Rebuilds the style table from a bit mask: the n-th entry of styleTable, in enumeration
        /// order, is true when bit n is set. codeArray holds five bits, so a table with more than
        /// five entries throws ArgumentOutOfRangeException. A failed read or the sentinel returns
        /// null.
        /// </summary>
        public static Dictionary<CrosshairStyle, bool> GetCrosshairStyle(Dictionary<CrosshairStyle, bool> styleTable, IntPtr? handle = null, bool isOldVer = false)
        {
            Dictionary<CrosshairStyle, bool> result = null;
            List<uint> codeArray = new List<uint>() { 1, 2, 4, 8, 16 };

            uint? value;
            if (isOldVer)
            {
                // Older models keep the mask under 0xF5. Newer ones are queried on 0xF4 with
                // 0x9100, so the reply lies in the 0x1100 band and only its low bits are tested.
                value = GetVCPValue(handle, 0xF5) as uint?;
            }
            else
            {
                var styleNotReady = 0x9100u;
                SetVCPValue(handle, 0xF4, styleNotReady);
                value = GetVCPValue(handle, 0xF4) as uint?;
            }

            if (value != null && value.Value != VCP_DEFAULT)
            {
                result = new Dictionary<CrosshairStyle, bool>();
                int index = 0;
                foreach (var style in styleTable)
                {
                    // For example, a reading of 0x1105 sets the first and third entries, which is
                    // what SetCrosshairStyle sends for that table.
                    result.Add(style.Key, (value.Value & codeArray[index]) > 0 ? true : false);
                    index += 1;
                }
            }

            return result;

        } // GetCrosshairStyle - End

        /// <summary>
        /// Returns (null, true) for the reading 0xB0B, (color, false) when the reading maps to a
        /// color, and null otherwise. The old or new encoding is chosen from the product, not from
        /// a flag.
        /// </summary>
        public static Tuple<Color?, bool> GetCrosshairColor(DisplayProductEnum display, List<string> colorList, IntPtr? handle = null)
        {
            uint? value = null;
            bool isOldVer = OldCrosshairVer(display);
            if (isOldVer)
            {
                value = GetVCPValue(handle, 0xF6) as uint?;
            }
            else
            {
                var styleNotReady = 0x8B00u;
                SetVCPValue(handle, 0xF4, styleNotReady);
                value = GetVCPValue(handle, 0xF4) as uint?;
            }

            if (value != null)
            {
                if (value.Value == 0xB0Bu)
                {
                    return new Tuple<Color?, bool>(null, true);
                }

                Color? resultColor = null;
                if (isOldVer)
                {
                    // Older models number colors from 1, so a reading of n picks colorList[n - 1].
                    // A reading of 0, or one past the end of the list, gives no color.
                    if (value.Value <= colorList.Count && value.Value > 0)
                    {
                        resultColor = (Color)ColorConverter.ConvertFromString(colorList[(int)value.Value - 1]);
                    }
                }
                else
                {
                    // Newer models report 0xB00 plus a zero-based index.
                    resultColor = ConvertCodeToColor(colorList, value, 0xB00u);
                }

                if (resultColor != null)
                {
                    return new Tuple<Color?, bool>(resultColor, false);
                }
            }

            return null;
        }

        /// <summary>
        /// Older models hold the X position at 0xF7. Newer ones use 0xE4, the code
        /// SetCrosshairPosition writes. The result is null on failure or on the sentinel.
        /// </summary>
        public static int? GetCrosshairPositionX(IntPtr? handle = null, bool isOldVer = false)
        {
            uint? value = null;
            if (isOldVer)
            {
                value = GetVCPValue(handle, 0xF7) as uint?;
            }
            else
            {
                value = GetVCPValue(handle, 0xE4) as uint?;
            }

            if (value != null && value.Value != VCP_DEFAULT)
            {
                return (int)value.Value;
            }

            return null;
        }

        /// <summary>
        /// Same as GetCrosshairPositionX, using 0xF8 on older models and 0xE5 on newer ones.
        /// </summary>
        public static int? GetCrosshairPositionY(IntPtr? handle = null, bool isOldVer = false)
        {
            uint? value = null;
            if (isOldVer)
            {
                value = GetVCPValue(handle, 0xF8) as uint?;
            }
            else
            {
                value = GetVCPValue(handle, 0xE5) as uint?;
            }

            if (value != null && value.Value != VCP_DEFAULT)
            {
                return (int)value.Value;
            }

            return null;
        }

        /// <summary>
        /// Older products report through 0xE4, where any nonzero reading means On. Newer ones are
        /// queried on 0xF4 with 0x8000, and only 0 or 1 are accepted; other replies give null.
        /// </summary>
        public static OnOffSwitch? GetFPSCounterStatus(DisplayProductEnum display, IntPtr? handle = null)
        {
            OnOffSwitch? result = null;
            bool isOldVer = OldFPSVer(display);
            uint? value = null;
            if (isOldVer)
            {
                value = GetVCPValue(handle, 0xE4) as uint?;
            }
            else
            {
                var fpsNotReady = 0x8000u;
                SetVCPValue(handle, 0xF4, fpsNotReady);
                value = GetVCPValue(handle, 0xF4) as uint?;
            }

            if (value != null)
            {
                if (isOldVer)
                {
                    result = value.Value == 0 ? OnOffSwitch.Off : OnOffSwitch.On;
                }
                else if (value.Value == 0)
                {
                    result = OnOffSwitch.Off;
                }
                else if (1 == value.Value)
                {
                    result = OnOffSwitch.On;
                }
            }

            return result;
        }

        /// <summary>
        /// Queries 0xF4 with 0x8100 and maps the reply to colorList[reading - 0x100], the inverse
        /// of SetFPSCounterColor.
        /// </summary>
        public static Color? GetFPSCounterColor(List<string> colorList, IntPtr? handle = null)
        {
            var infoNotReady = 0x8100u;
            var vcpCode = 0xF4u;
            SetVCPValue(handle, vcpCode, infoNotReady);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                return ConvertCodeToColor(colorList, x, 0x100u);
            }

            return null;
        } // GetFPSCounterColor - End

        /// <summary>
        /// Older models read 0xEE directly, with values 1, 3, 4 and 6. Newer ones are queried on
        /// 0xF4 with 0x8200 and answer 0x200..0x203. A reading not in the table gives null.
        /// </summary>
        public static FPSCounterLocation? GetFPSCounterLocation(IntPtr? handle = null, bool isOldVer = false)
        {
            FPSCounterLocation? result = null;
            uint? fpsValue = null;
            Dictionary<uint, FPSCounterLocation> fpsLocationTable;
            if (isOldVer)
            {
                fpsValue = GetVCPValue(handle, 0xEE) as uint?;
                fpsLocationTable = new Dictionary<uint, FPSCounterLocation>()
                {
                    { 1, FPSCounterLocation.TopLeft},
                    { 3, FPSCounterLocation.TopRight},
                    { 4, FPSCounterLocation.BottomLeft},
                    { 6, FPSCounterLocation.BottomRight}
                };
            }
            else
            {
                var fpsNotReady = 0x8200u;
                SetVCPValue(handle, 0xF4, fpsNotReady);
                fpsValue = GetVCPValue(handle, 0xF4) as uint?;
                fpsLocationTable = new Dictionary<uint, FPSCounterLocation>()
                {
                    { 0x200, FPSCounterLocation.TopLeft},
                    { 0x201, FPSCounterLocation.TopRight},
                    { 0x202, FPSCounterLocation.BottomLeft},
                    { 0x203, FPSCounterLocation.BottomRight}
                };
            }

            if (fpsValue != null && fpsLocationTable.ContainsKey(fpsValue.Value))
            {
                result = fpsLocationTable[fpsValue.Value];
            }

            return result;

        } // GetFPSCounterLocation - End

        /// <summary>
        /// Queries 0xF4 with 0x8300. Only 0x300, 0x306 and 0x307 are recognized; any other reading
        /// gives null.
        /// </summary>
        public static TimerType? GetTimerType(IntPtr? handle = null)
        {
            TimerType? result = null;
            var infoNotReady = 0x8300u;
            var vcpCode = 0xF4u;
            SetVCPValue(handle, vcpCode, infoNotReady);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                switch (x)
                {
                    case 0x300:
                        result = TimerType.OFF;
                        break;
                    case 0x306:
                        result = TimerType.Countdown;
                        break;
                    case 0x307:
                        result = TimerType.Elapsed;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Queries 0xF4 with 0x8700 and converts the step in the 0x700 band to minutes. Steps 0..3
        /// give 1..4 minutes, and higher steps give multiples of five from 5 upward. For example,
        /// 0x705 is step 5, and (5 - 3) * 5 = 10.
        /// </summary>
        public static int? GetTimerMinute(IntPtr? handle = null)
        {
            int? result = null;
            var base10 = 0x700u;
            var vcpCode = 0xF4u;
            SetVCPValue(handle, vcpCode, 0x8700);
            if (GetVCPValue(handle, vcpCode) is uint x && x != VCP_DEFAULT)
            {
                var def = x - base10;
                if (def < 4)
                {
                    result = (int)def + 1;
                }
                else
                {
                    result = ((int)def - 3) * 5;
                }
            }

            return result;
        }

        /// <summary>
        /// Queries 0xF4 with 0x8400 and returns the low byte for 0x400, 0x401, 0x403 and 0x404
        /// only. 0x402 and any other reading give null.
        /// </summary>
        public static uint? GetTimerMessage(IntPtr? handle = null)
        {
            uint? result = null;
            var vcpCode = 0xF4u;
            var base16 = 0x8400u;
            SetVCPValue(handle, vcpCode, base16);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                switch (x)
                {
                    case 0x400:
                        result = 0;
                        break;
                    case 0x401:
                        result = 1;
                        break;
                    case 0x404:
                        result = 4;
                        break;
                    case 0x403:
                        result = 3;
                        break;
                }

            }

            return result;
        }

        /// <summary>
        /// Queries 0xF4 with 0x8800. 0x800 returns true and 0x801 returns false; anything else
        /// gives null.
        /// </summary>
        public static bool? GetTimerHide(IntPtr? handle = null)
        {
            bool? result = null;
            var base16 = 0x8800u;
            var vcpCode = 0xF4u;
            SetVCPValue(handle, vcpCode, base16);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                if (x == 0x800)
                {
                    result = true;
                }
                else if (x == 0x801)
                {
                    result = false;
                }

            }

            return result;
        }

        /// <summary>
        /// Queries 0xF4 with 0x8500 and maps the reply to colorList[reading - 0x500].
        /// </summary>
        public static Color? GetTimerColor(List<string> colorList, IntPtr? handle = null)
        {
            var base18 = 0x8500u;
            var vcpCode = 0xF4u;
            SetVCPValue(handle, vcpCode, base18);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                return ConvertCodeToColor(colorList, x, 0x500u);
            }

            return null;
        }

        /// <summary>
        /// Probes one sub-feature at a time, each with its own query write and read. It returns on
        /// the first reply that equals the final value GetLightingCommandCode sends for a mode.
        /// Each probe costs a write and up to six read attempts, so modes checked later take longer
        /// to detect. Null means no probe matched.
        /// </summary>
        public static Tuple<LightingMode, AnimationEffect> GetLightingMode(LightingZone zone, DisplayProductEnum display, IntPtr? handle = null)
        {
            var vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xE3);

            SetVCPValue(handle, vcpCode, 0x8000);
            if (GetVCPValue(handle, vcpCode) is uint x && x == 0)
                return new Tuple<LightingMode, AnimationEffect>(LightingMode.Disable, AnimationEffect.Static);

            SetVCPValue(handle, vcpCode, 0x8500);
            if (GetVCPValue(handle, vcpCode) is uint y && y == 0x501)
                return new Tuple<LightingMode, AnimationEffect>(LightingMode.Solid, AnimationEffect.Static);

            SetVCPValue(handle, vcpCode, 0x8100);
            if (GetVCPValue(handle, vcpCode) is uint z && z == 0x101)
                return new Tuple<LightingMode, AnimationEffect>(LightingMode.Breath, AnimationEffect.BlinkFast);

            SetVCPValue(handle, vcpCode, 0x8300);
            if (GetVCPValue(handle, vcpCode) is uint v && v == 0x301)
                return new Tuple<LightingMode, AnimationEffect>(LightingMode.Breath, AnimationEffect.Pulse);

            SetVCPValue(handle, vcpCode, 0x8D00);
            if (GetVCPValue(handle, vcpCode) is uint u && u == 0xD01)
                return new Tuple<LightingMode, AnimationEffect>(LightingMode.Static, AnimationEffect.Static);

            SetVCPValue(handle, vcpCode, 0x8E00);
            if (GetVCPValue(handle, vcpCode) is uint t && t == 0xE01)
                return new Tuple<LightingMode, AnimationEffect>(LightingMode.Breath, AnimationEffect.Random);

            return null;
        }

        /// <summary>
        /// Queries the zone with 0x8400. 0x400, 0x401 and 0x402 map to Slow, Medium and Fast; this
        /// is the band GetLightingCommandCode fills with speed / 2 for Pulse.
        /// </summary>
        public static AnimationSpeed? GetBreathingSpeed(LightingZone zone, IntPtr? handle = null)
        {
            AnimationSpeed? result = null;
            var vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xE3);
            SetVCPValue(handle, vcpCode, 0x8400);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                switch (x)
                {
                    case 0x400:
                        result = AnimationSpeed.Slow;
                        break;
                    case 0x401:
                        result = AnimationSpeed.Medium;
                        break;
                    case 0x402:
                        result = AnimationSpeed.Fast;
                        break;
                }
            }

            return result;

        }

        /// <summary>
        /// Queries the zone with 0x8700 and searches speedDir in reverse. The reading must equal
        /// one of its values, and the first key holding that value is returned.
        /// </summary>
        public static AnimationSpeed? GetRandomColorSpeed(LightingZone zone, Dictionary<AnimationSpeed, uint> speedDir, IntPtr? handle = null)
        {
            var vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xE3);
            AnimationSpeed? result = null;
            SetVCPValue(handle, vcpCode, 0x8700);
            if (GetVCPValue(handle, vcpCode) is uint value && speedDir.ContainsValue(value))
            {
                result = speedDir.FirstOrDefault(x => x.Value == value).Key;
            }

            return result;

        }

        /// <summary>
        /// Older products keep brightness at 0xEB (Zone1) or 0xFE and return it raw. Newer ones are
        /// queried on the zone code with 0x8800 and have the 0x800 band stripped, so 0x808 becomes
        /// 8.
        /// </summary>
        public static uint? GetLedBrightness(LightingZone zone, DisplayProductEnum display, IntPtr? handle = null)
        {
            bool isOldVer = OldLightingVer(display);
            uint vcpCode = 0;
            if (isOldVer)
            {
                vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xEB : 0xFE);
            }
            else
            {
                vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xE3);
                SetVCPValue(handle, vcpCode, 0x8800);
            }

            if (GetVCPValue(handle, vcpCode) is uint x && x != VCP_DEFAULT)
            {
                if (!isOldVer)
                {
                    x -= 0x800u;
                }
                return x;
            }

            return null;
        }

        /// <summary>
        /// Returns (isCustom, preset color, custom RGB), or null when the first read fails. The
        /// custom RGB is read even when a preset is active, and it stays null unless all three
        /// channels read back.
        /// </summary>
        public static Tuple<bool, Color?, Color?> GetLedStaticColor(LightingZone zone, List<string> colorList, IntPtr? handle = null)
        {
            Color? rgbColor = null;
            Color? presetColor = null;
            var vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xE3);
            SetVCPValue(handle, vcpCode, 0x8600);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                uint? r = null, g = null, b = null;
                r = GetLEDCustomColorValue(vcpCode, 0x8900, 0x900, handle);
                g = GetLEDCustomColorValue(vcpCode, 0x8A00, 0xA00, handle);
                b = GetLEDCustomColorValue(vcpCode, 0x8B00, 0xB00, handle);
                if (r != null && g != null && b != null)
                {
                    // Channels come back as uints and are narrowed to bytes, so a value above 255
                    // keeps only its low byte.
                    rgbColor = new Color() { A = 255, R = (byte)r.Value, G = (byte)g.Value, B = (byte)b.Value };
                }

                bool isCustom;
                // The custom slot is one past the end of colorList, mirroring
                // GetLightingCommandCode, so this list must match the product's preset list used
                // there.
                uint customCode = (uint)(0x600 + colorList.Count);
                if (x == customCode)
                {
                    isCustom = true;
                }
                else
                {
                    isCustom = false;
                    presetColor = ConvertCodeToColor(colorList, x, 0x600u);
                }

                return new Tuple<bool, Color?, Color?>(isCustom, presetColor, rgbColor);
            }

            return null;
        }

        /// <summary>
        /// Queries the zone with 0x8C00. 0xC02 returns true and 0xC01 returns false, matching
        /// LightingApplyAllZone; any other reading gives null.
        /// </summary>
        public static bool? GetApplyAllZonesStatus(LightingZone zone, IntPtr? handle = null)
        {
            bool? result = null;
            var vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xE3);
            SetVCPValue(handle, vcpCode, 0x8C00);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                uint turnOn = 0xC02u;
                uint turnOff = 0xC01u;


                if (x == turnOn)
                {
                    result = true;
                }
                else if (x == turnOff)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Older lighting firmware packs mode and setting into one reading at 0xE2 (Zone1) or 0xF2.
        /// The high byte selects the mode, and the low byte gives its speed or color. Custom RGB
        /// channels are read separately from fixed per-zone codes. A tuple is always returned, with
        /// null in each field the readings did not decide.
        /// </summary>
        public static Tuple<LightingMode?, AnimationEffect?, bool, Color?, Color?, AnimationSpeed?> GetOldVerLightingData(LightingZone zone, bool fadeSupport, List<string> colorList, Dictionary<uint, AnimationSpeed> speedDir, IntPtr? handle = null)
        {
            LightingMode? lightingMode = null;
            AnimationEffect? animationEffect = null;
            AnimationSpeed? animationSpeed = null;
            Color? rgbColor = null;
            Color? presetColor = null;

            var isCustom = false;
            var vcpCode = (uint)(zone == LightingZone.Zone1 ? 0xE2 : 0xF2);

            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                // For example, 0x0302 gives masterCode 3 (static colors) and settingCode 2, which
                // picks colorList[1].
                var masterCode = x >> 8;
                var settingCode = (x & 0xff);

                switch (masterCode)
                {
                    //static
                    case 0:
                        lightingMode = LightingMode.Disable;
                        animationEffect = AnimationEffect.Static;
                        break;
                    //solid
                    case 2:
                        lightingMode = LightingMode.Solid;
                        animationEffect = AnimationEffect.Static;
                        break;
                    //blink
                    case 1:
                        lightingMode = LightingMode.Breath;
                        // With fade support the blink mode is reported as Blink, and otherwise as
                        // BlinkFast.
                        if (fadeSupport)
                        {
                            animationEffect = AnimationEffect.Blink;
                        }
                        else
                        {
                            animationEffect = AnimationEffect.BlinkFast;
                        }
                        break;
                    //breath
                    case 6:
                        lightingMode = LightingMode.Breath;
                        animationEffect = AnimationEffect.Pulse;
                        if (settingCode == 1)
                        {
                            animationSpeed = AnimationSpeed.Slow;
                        }
                        else if (settingCode == 2)
                        {
                            animationSpeed = AnimationSpeed.Medium;
                        }
                        else if (settingCode == 3)
                        {
                            animationSpeed = AnimationSpeed.Fast;
                        }
                        break;
                    //random color flow
                    case 4:
                        lightingMode = LightingMode.Breath;
                        animationEffect = AnimationEffect.Random;
                        // Here speedDir is keyed by the raw setting byte, whereas
                        // GetRandomColorSpeed searches its dictionary by value.
                        if (speedDir.ContainsKey(settingCode))
                        {
                            animationSpeed = speedDir[settingCode];
                        }
                        break;
                    //static colors
                    case 3:
                        lightingMode = LightingMode.Static;
                        animationEffect = AnimationEffect.Static;
                        // Preset colors are numbered from 1, and one past the end of the list
                        // marks the custom color. A setting of 0, or anything larger, leaves both
                        // unset.
                        if (settingCode <= colorList.Count && settingCode > 0)
                        {
                            presetColor = (Color)ColorConverter.ConvertFromString(colorList[(int)settingCode - 1]);
                        }
                        else if (settingCode == colorList.Count + 1)
                        {
                            isCustom = true;
                        }

                        break;
                    default:
                        break;
                }
            }

            // Zone1 reads its channels from 0xE5, 0xE8 and 0xEA, and Zone2 from 0xFB, 0xFC and
            // 0xFD. These reads are raw, with no sentinel check. Any other zone leaves rgbColor
            // null.
            uint? r = null, g = null, b = null;
            if (LightingZone.Zone1 == zone)
            {
                r = GetLEDCustomColorValue(0xE5, 0, 0, handle, true);
                g = GetLEDCustomColorValue(0xE8, 0, 0, handle, true);
                b = GetLEDCustomColorValue(0xEA, 0, 0, handle, true);
            }
            else if (LightingZone.Zone2 == zone)
            {
                r = GetLEDCustomColorValue(0xFB, 0, 0, handle, true);
                g = GetLEDCustomColorValue(0xFC, 0, 0, handle, true);
                b = GetLEDCustomColorValue(0xFD, 0, 0, handle, true);
            }

            if (r != null && g != null && b != null)
            {
                rgbColor = new Color() { A = 255, R = (byte)r.Value, G = (byte)g.Value, B = (byte)b.Value };
            }

            return new Tuple<LightingMode?, AnimationEffect?, bool, Color?, Color?, AnimationSpeed?>(lightingMode, animationEffect, isCustom, presetColor, rgbColor, animationSpeed);

        }

        /// <summary>
        /// Maps a reading back to a color by subtracting the band offset to get a list index; for
        /// example, 0x103 with offset 0x100 is index 3. It returns null for a null reading, for the
        /// sentinel, or for an index outside the list. ColorConverter parses the stored text, so
        /// entries must be valid color strings.
        /// </summary>
        private static Color? ConvertCodeToColor(List<string> colorList, uint? code, uint offset)
        {
            Color? result = null;
            if (code != null && code != VCP_DEFAULT)
            {
                var index = (int)code.Value - (int)offset;
                if (index < colorList.Count && index >= 0)
                {
                    result = (Color)ColorConverter.ConvertFromString(colorList[index]);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads one custom color channel. Older firmware is read raw from masterCode. Newer
        /// firmware is queried by writing subCode to masterCode, and then the band offset is
        /// stripped; for example, 0x9FF with offset 0x900 gives 0xFF. Only the newer path filters
        /// out the sentinel.
        /// </summary>
        private static uint? GetLEDCustomColorValue(uint masterCode, uint subCode, uint offset, IntPtr? handle = null, bool isOldVer = false)
        {
            uint? result = null;
            if (isOldVer)
            {
                if (GetVCPValue(handle, masterCode) is uint x)
                {
                    result = x;
                }
            }
            else
            {
                SetVCPValue(handle, masterCode, subCode);
                if (GetVCPValue(handle, masterCode) is uint x && x != VCP_DEFAULT)
                {
                    result = x - offset;
                }
            }

            return result;
        }


        #endregion // Monitor detail

        #region HSA Only
        /// <summary>
        /// Each mode has its own value in the 0x6Bxx band of 0xE1. A mode not listed leaves value
        /// at 0, and 0 is still sent.
        /// </summary>
        public static async Task SetAudioMode(DisplayAudioMode mode, IntPtr? handle = null, int delayTime = _delayTime)
        {
            uint value = 0;
            switch (mode)
            {
                case DisplayAudioMode.StereoFull:
                    value = 0x6B00; break;
                case DisplayAudioMode.StereoLeft:
                    value = 0x6B01; break;
                case DisplayAudioMode.StereoRight:
                    value = 0x6B02; break;
                case DisplayAudioMode.SurroundFull:
                    value = 0x6B09; break;
                case DisplayAudioMode.SurroundFront:
                    value = 0x6B0A; break;
                case DisplayAudioMode.Music:
                    value = 0x6B07; break;
                case DisplayAudioMode.Movie:
                    value = 0x6B08; break;
            }

            var vcpCode = 0xE1u;
            SetVCPValue(handle, vcpCode, value);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Queries with 0xEB00, which is the 0x6B00 band plus 0x8000, and maps the reply back. An
        /// unknown reply gives null.
        /// </summary>
        public static DisplayAudioMode? GetAudioMode(IntPtr? handle = null)
        {
            DisplayAudioMode? result = null;
            var infoNotReady = 0xEB00u;
            SetVCPValue(handle, 0xE1, infoNotReady);
            if (GetVCPValue(handle, 0xE1) is uint x)
            {
                switch (x)
                {
                    case 0x6B02:
                        result = DisplayAudioMode.StereoRight;
                        break;
                    case 0x6B00:
                        result = DisplayAudioMode.StereoFull;
                        break;
                    case 0x6B01:
                        result = DisplayAudioMode.StereoLeft;
                        break;
                    case 0x6B09:
                        result = DisplayAudioMode.SurroundFull;
                        break;
                    case 0x6B0A:
                        result = DisplayAudioMode.SurroundFront;
                        break;
                    case 0x6B07:
                        result = DisplayAudioMode.Music;
                        break;
                    case 0x6B08:
                        result = DisplayAudioMode.Movie;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// On and off use 0x7301 and 0x7300 on 0xE1. GetEnableAudio queries them with 0xF300, which
        /// is 0x7300 plus 0x8000.
        /// </summary>
        public static async Task SetEnableAudio(bool status, IntPtr? handle = null, int delayTime = _delayTime)
        {
            uint value = status ? 0x7301u : 0x7300u;
            SetVCPValue(handle, 0xE1, value);
            await Task.Delay(delayTime);
        }

        public static bool? GetEnableAudio(IntPtr? handle = null, int delayTime = _delayTime)
        {
            bool? result = null;
            uint infoNotReady = 0xF300u;
            SetVCPValue(handle, 0xE1, infoNotReady);
            if (GetVCPValue(handle, 0xE1) is uint x)
            {
                switch (x)
                {
                    case 0x7300:
                        result = false;
                        break;
                    case 0x7301:
                        result = true;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Older adaptive-sync firmware is queried on 0xED. 1 and 7 mean On and every other
        /// successful reading means Off, so only a failed read gives null.
        /// </summary>
        public static OnOffSwitch? GetOldVerAdaptiveSyncStatus(IntPtr? handle = null)
        {
            OnOffSwitch? adaptive = null;

            var adaptiveCode = 0xEDu;
            SetVCPValue(handle, adaptiveCode, 0x8000);
            if (GetVCPValue(handle, adaptiveCode) is uint x)
            {
                if (1 == x || 7 == x)
                {
                    adaptive = OnOffSwitch.On;
                }
                else
                {
                    adaptive = OnOffSwitch.Off;
                }
            }

            return adaptive;

        }

        /// <summary>
        /// File transfer uses the 0x100 band of 0xF6: 0x101 for on and 0x100 for off.
        /// GetFileTransferStatus queries it with 0x8100.
        /// </summary>
        public static async Task SetFileTransferStatus(bool status, IntPtr? handle = null, int delayTime = _delayTime)
        {
            var baseCode = 0x100u;
            var vcpCode = 0xF6u;
            SetVCPValue(handle, vcpCode, status ? baseCode + 1 : baseCode);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Looks up the port's code for the product. It writes that code when cVideo is true, or
        /// the code plus 2 when it is false, and all five cases follow this rule. Nothing is sent,
        /// and no delay is taken, when the handle is null or the port is not in the table.
        /// </summary>
        public static async Task SetUSBPortStatus(DisplayProductEnum dPE, int port, bool cVideo, IntPtr? handle = null, int delayTime = _delayTime)
        {
            if (handle != null && AccessoryMonitorDefaultConfigHelper.GetUSBPortCode(dPE).ContainsKey(port))
            {
                switch (AccessoryMonitorDefaultConfigHelper.GetUSBPortCode(dPE)[port])
                {
                    case IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.OGS:
                        SetVCPValue(handle, 0xF6, cVideo ? (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.OGS : (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.OGS + 2);
                        break;
                    case IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_1:
                        SetVCPValue(handle, 0xF6, cVideo ? (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_1 : (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_1 + 2);
                        break;
                    case IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_2:
                        SetVCPValue(handle, 0xF6, cVideo ? (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_2 : (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_2 + 2);
                        break;
                    case IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_C_1:
                        SetVCPValue(handle, 0xF6, cVideo ? (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_C_1 : (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_C_1 + 2);
                        break;
                    case IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_C_2:
                        SetVCPValue(handle, 0xF6, cVideo ? (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_C_2 : (uint)IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.USBDevicePorts.USB_C_2 + 2);
                        break;
                }

                await Task.Delay(delayTime);
            }
        }

        /// <summary>
        /// Writes 0x503 to 0xF6 once, and only when a handle is present.
        /// </summary>
        public static async Task SetAllUSBPortToSeparately(IntPtr? handle = null, int delayTime = _delayTime)
        {
            if (handle != null)
            {
                SetVCPValue(handle, 0xF6, 0x503);
                await Task.Delay(delayTime);
            }
        }

        /// <summary>
        /// OGS uses the base values of 0xF6: 1 for on and 0 for off. GetOGSStatus reads the same
        /// values after the query 0x8000.
        /// </summary>
        public static async Task SetOGSStatus(bool status, IntPtr? handle = null, int delayTime = _delayTime)
        {
            if (handle != null)
            {
                SetVCPValue(handle, 0xF6, status ? 1u : 0u);
                await Task.Delay(delayTime);
            }
        }

        /// <summary>
        /// Layouts use two codes. Whole-screen arrangements are plain values on 0xF2 (0, 3, 5, 6),
        /// while the four corner positions go to 0xE1 in the 0x1400 band. A type not listed sends
        /// nothing, but the delay still runs.
        /// </summary>
        public static async Task SetViewingMode(ViewingModeTypes type, IntPtr? handle = null, int delayTime = _delayTime)
        {
            if (handle != null)
            {
                switch (type)
                {
                    case ViewingModeTypes.Root:
                        SetVCPValue(handle.Value, 0xF2, 0x0);
                        break;

                    case ViewingModeTypes.PIP_PBP_Small:
                        SetVCPValue(handle.Value, 0xF2, 0x3);
                        break;

                    case ViewingModeTypes.PBP_1_1:
                        SetVCPValue(handle.Value, 0xF2, 0x5);
                        break;

                    case ViewingModeTypes.PIP_PBP_Large:
                        SetVCPValue(handle.Value, 0xF2, 0x6);
                        break;

                    case ViewingModeTypes.PIP_PBP_LeftTop:
                        SetVCPValue(handle.Value, 0xE1, 0x1400);
                        break;

                    case ViewingModeTypes.PIP_PBP_RightTop:
                        SetVCPValue(handle.Value, 0xE1, 0x1401);
                        break;
                    case ViewingModeTypes.PIP_PBP_LeftBottom:
                        SetVCPValue(handle.Value, 0xE1, 0x1402);
                        break;

                    case ViewingModeTypes.PIP_PBP_RightBottom:
                        SetVCPValue(handle.Value, 0xE1, 0x1403);
                        break;
                }

                await Task.Delay(delayTime);
            }
        }

        /// <summary>
        /// Side-by-side layouts swap through 0xF2 with value 0xC, and corner layouts through 0xE1
        /// with value 0x1803. Root matches no case, so nothing is written, though the delay still
        /// runs.
        /// </summary>
        public static async Task SetSwapInput(ViewingModeTypes type, IntPtr? handle = null, int delayTime = _delayTime)
        {
            if (handle != null)
            {
                switch (type)
                {
                    case ViewingModeTypes.PIP_PBP_Small:
                    case ViewingModeTypes.PBP_1_1:
                    case ViewingModeTypes.PIP_PBP_Large:
                        SetVCPValue(handle.Value, 0xF2, 0xC);
                        break;
                    case ViewingModeTypes.PIP_PBP_LeftTop:
                    case ViewingModeTypes.PIP_PBP_RightTop:
                    case ViewingModeTypes.PIP_PBP_LeftBottom:
                    case ViewingModeTypes.PIP_PBP_RightBottom:
                        SetVCPValue(handle.Value, 0xE1, 0x1803);
                        break;
                }
                await Task.Delay(delayTime);
            }
        }

        /// <summary>
        /// The size is added to 0x1320. GetPIPSize keeps only the low four bits, so only sizes
        /// 0..15 come back unchanged; for example, 5 goes out as 0x1325 and reads back as 5.
        /// </summary>
        public static async Task SetPIPSize(int size, IntPtr? handle = null, int delayTime = _delayTime)
        {
            if (handle != null)
            {
                var vcpCode = 0xE1u;
                var iniCode = 0x1320u;
                SetVCPValue(handle, vcpCode, (uint)size + iniCode);
                await Task.Delay(delayTime);
            }
        }

        /// <summary>
        /// Queries 0xF6 with 0x8100. 0x101 returns true and 0x100 returns false; any other reading
        /// gives null.
        /// </summary>
        public static bool? GetFileTransferStatus(IntPtr? handle = null)
        {
            bool? status = null;
            var numberCode = 0x100u;
            var vcpCode = 0xF6u;
            SetVCPValue(handle, vcpCode, 0x8100);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                if (numberCode + 1 == x)
                {
                    status = true;
                }
                else if (numberCode == x)
                {
                    status = false;
                }
            }

            return status;
        }

        public static bool? GetOGSStatus(IntPtr? handle = null)
        {
            bool? status = null;
            var vcpCode = 0xF6u;
            SetVCPValue(handle, vcpCode, 0x8000);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                if (x == 1)
                {
                    status = true;
                }
                else if (x == 0)
                {
                    status = false;
                }
            }

            return status;
        }

        /// <summary>
        /// Queries 0xF2 with 0x8000. Readings 0, 3, 5 and 6 map to whole-screen layouts. A reading
        /// of 2 triggers a second query, 0x9400 on 0xE1, whose reply 0x1400..0x1403 gives the
        /// corner. Any other reading gives null.
        /// </summary>
        public static ViewingModeTypes? GetViewingMode(IntPtr? handle = null)
        {
            ViewingModeTypes? type = null;
            var vcpCode = 0xF2u;
            SetVCPValue(handle, vcpCode, 0x8000);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                if (x == 0)
                {
                    type = ViewingModeTypes.Root;
                }
                else if (x == 3)
                {
                    type = ViewingModeTypes.PIP_PBP_Small;
                }
                else if (x == 5)
                {
                    type = ViewingModeTypes.PBP_1_1;
                }
                else if (x == 6)
                {
                    type = ViewingModeTypes.PIP_PBP_Large;
                }
                else if (x == 2)
                {
                    var vcpCode2 = 0xE1u;
                    SetVCPValue(handle, vcpCode2, 0x9400);
                    if (GetVCPValue(handle, vcpCode2) is uint y)
                    {
                        switch (y)
                        {
                            case 0x1400:
                                type = ViewingModeTypes.PIP_PBP_LeftTop;
                                break;
                            case 0x1401:
                                type = ViewingModeTypes.PIP_PBP_RightTop;
                                break;
                            case 0x1402:
                                type = ViewingModeTypes.PIP_PBP_LeftBottom;
                                break;
                            case 0x1403:
                                type = ViewingModeTypes.PIP_PBP_RightBottom;
                                break;
                        }
                    }
                }
            }

            return type;

        } // GetViewingMode - End

        /// <summary>
        /// Reads the picture-in-picture corners from 0x95..0x98 with single raw reads, which have
        /// no retry and whose status is ignored. The values are treated as positions on a 3840x2160
        /// grid, scaled to the screen's bounds and offset by its working area. It returns [left,
        /// top, right, bottom], or an empty list when the handle is null or any reading is the
        /// sentinel.
        /// </summary>
        public static List<int> CalculatePIPWindow(IntPtr? handle, Screen scr)
        {
            OMENEventSource.Log.Info($@"[CalculatePIPWindow] : handle.HasValue = {handle.HasValue}");
            var pipWindowInfo = new List<int>();
            if (handle != null)
            {
                uint TL_XValue = 0; uint TL_YValue = 0; uint BR_XValue = 0; uint BR_YValue = 0;
                GetVCPFeature(handle.Value, 0x95, out TL_XValue, out _);
                GetVCPFeature(handle.Value, 0x96, out TL_YValue, out _);
                GetVCPFeature(handle.Value, 0x97, out BR_XValue, out _);
                GetVCPFeature(handle.Value, 0x98, out BR_YValue, out _);
                OMENEventSource.Log.Info($@"[CalculatePIPWindow] : GetVCPFeature return value , tl_X = {TL_XValue} , tl_Y = {TL_YValue} , br_X = {BR_XValue} , br_Y = {BR_YValue} ");
                if (TL_XValue != VCP_DEFAULT && TL_YValue != VCP_DEFAULT
                    && BR_XValue != VCP_DEFAULT && BR_YValue != VCP_DEFAULT)
                {
                    var res = new List<int>();
                    // For example, TL_X = 1920 on a screen 2560 wide whose working area starts at
                    // 0 gives 0 + (1920 / 3840.0) * 2560 = 1280. The int cast truncates any
                    // fraction.
                    res.Add(scr.WorkingArea.Left + (int)((TL_XValue / 3840.0) * scr.Bounds.Width));
                    res.Add(scr.WorkingArea.Top + (int)((TL_YValue / 2160.0) * scr.Bounds.Height));
                    res.Add(scr.WorkingArea.Left + (int)((BR_XValue / 3840.0) * scr.Bounds.Width));
                    res.Add(scr.WorkingArea.Top + (int)((BR_YValue / 2160.0) * scr.Bounds.Height));
                    pipWindowInfo = res;
                    foreach (var item in pipWindowInfo)
                    {
                        OMENEventSource.Log.Info($@"[CalculatePIPWindow] : return value = {item}");
                    }
                }
                else
                {
                    OMENEventSource.Log.Info($@"[CalculatePIPWindow] : GetVCPFeature return value error");
                }
            }

            return pipWindowInfo;

        } // CalculatePIPWindow - End

        /// <summary>
        /// Reads 0x60 directly, with no query write. Four values are recognized (0x13, 0x0F, 0x11,
        /// 0x12), and any other gives null.
        /// </summary>
        public static InputSourceTypes? GetCurrentInput(IntPtr? handle = null)
        {
            InputSourceTypes? result = null;
            var vcpValue = GetVCPValue(handle, 0x60) as uint?;
            if (vcpValue != null)
            {
                if (0x13 == vcpValue.Value)
                {
                    result = InputSourceTypes.HDMI1_2;
                }
                else if (0x0F == vcpValue.Value)
                {
                    result = InputSourceTypes.DisplayPort1;
                }
                else if (0x11 == vcpValue.Value)
                {
                    result = InputSourceTypes.DisplayPort2;
                }
                else if (0x12 == vcpValue.Value)
                {
                    result = InputSourceTypes.USBC;
                }
            }

            return result;
        }

        /// <summary>
        /// Queries 0xE1 with 0x9700 for the primary-left side or 0x9800 for the other side. Left
        /// replies are 0x17 followed by the same input bytes that GetCurrentInput uses. The other
        /// side answers in the 0x18 band with its own low bytes.
        /// </summary>
        public static InputSourceTypes? GetViewingModeInput(bool isPrimaryLeft, IntPtr? handle = null)
        {
            InputSourceTypes? result = null;
            var vcpCode = isPrimaryLeft ? 0x9700u : 0x9800u;
            SetVCPValue(handle, 0xE1, vcpCode);
            var vcpValue = GetVCPValue(handle, 0xE1) as uint?;
            if (vcpValue != null)
            {
                if (isPrimaryLeft)
                {
                    if (0x1713 == vcpValue.Value)
                    {
                        result = InputSourceTypes.HDMI1_2;
                    }
                    else if (0x170F == vcpValue.Value)
                    {
                        result = InputSourceTypes.DisplayPort1;
                    }
                    else if (0x1711 == vcpValue.Value)
                    {
                        result = InputSourceTypes.DisplayPort2;
                    }
                    else if (0x1712 == vcpValue.Value)
                    {
                        result = InputSourceTypes.USBC;
                    }
                }
                else
                {
                    if (0x183D == vcpValue.Value)
                    {
                        result = InputSourceTypes.HDMI1_2;
                    }
                    else if (0x182F == vcpValue.Value)
                    {
                        result = InputSourceTypes.DisplayPort1;
                    }
                    else if (0x1821 == vcpValue.Value)
                    {
                        result = InputSourceTypes.DisplayPort2;
                    }
                    else if (0x1822 == vcpValue.Value)
                    {
                        result = InputSourceTypes.USBC;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Queries 0xE1 with 0x9300 and accepts only replies from 0x1320 to 0x132F, returning the
        /// low nibble as the size.
        /// </summary>
        public static int? GetPIPSize(IntPtr? handle = null)
        {
            var vcpCode = 0xE1u;
            SetVCPValue(handle, vcpCode, 0x9300);
            if (GetVCPValue(handle, vcpCode) is uint x && x != VCP_DEFAULT)
            {
                if ((x & 0xFFF0) == 0x1320)
                {
                    return 0xF & (int)x;
                }
            }

            return null;
        }

        /// <summary>
        /// Queries 0xF6 with 0x9800 and matches only the low byte, against the same input values
        /// GetCurrentInput uses.
        /// </summary>
        public static InputSourceTypes? GetCurrentInterface(IntPtr? handle = null)
        {
            InputSourceTypes? result = null;
            var vcpCode = 0xF6u;
            SetVCPValue(handle, vcpCode, 0x9800);
            if (GetVCPValue(handle, vcpCode) is uint x)
            {
                uint y = x & 0xff;
                if (0x13 == y)
                {
                    result = InputSourceTypes.HDMI1_2;
                }
                else if (0x0F == y)
                {
                    result = InputSourceTypes.DisplayPort1;
                }
                else if (0x11 == y)
                {
                    result = InputSourceTypes.DisplayPort2;
                }
                else if (0x12 == y)
                {
                    result = InputSourceTypes.USBC;
                }
            }

            return result;
        }

        /// <summary>
        /// Queries 0xF6 with the port's code plus 0x8000. A reply equal to the code means true, and
        /// the code plus 2 means false; this is the encoding SetUSBPortStatus writes. The result is
        /// null when the handle is null, the port is unknown, or the reply is anything else.
        /// </summary>
        public static bool? GetUSBPortStatus(DisplayProductEnum dPE, int port, IntPtr? handle = null, int delayTime = _delayTime)
        {
            bool? status = null;
            if (handle != null && (AccessoryMonitorDefaultConfigHelper.GetUSBPortCode(dPE)).ContainsKey(port))
            {
                var parameter = (uint)AccessoryMonitorDefaultConfigHelper.GetUSBPortCode(dPE)[port] + 0x8000u;
                SetVCPValue(handle, 0xF6, parameter);
                if (GetVCPValue(handle, 0xF6) is uint x)
                {
                    if (x == (uint)AccessoryMonitorDefaultConfigHelper.GetUSBPortCode(dPE)[port])
                    {
                        status = true;
                    }
                    else if (x == (uint)AccessoryMonitorDefaultConfigHelper.GetUSBPortCode(dPE)[port] + 2)
                    {
                        status = false;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Each input has its own band on 0xE0 (HDMI 0x800, DP1 0x300, DP2 0x500, USB-C 0x600), and
        /// the rename choice is added to it. An input not listed leaves the offset at 0, so the
        /// bare rename value is sent.
        /// </summary>
        public static async Task SetRenameInputType(InputSourceTypes targetType, RenameInputTypes renameType, IntPtr? handle = null, int delayTime = _delayTime)
        {
            uint offSet = 0;
            switch (targetType)
            {
                case InputSourceTypes.HDMI1_2:
                    offSet = 0x800;
                    break;
                case InputSourceTypes.DisplayPort1:
                    offSet = 0x300;
                    break;
                case InputSourceTypes.DisplayPort2:
                    offSet = 0x500;
                    break;
                case InputSourceTypes.USBC:
                    offSet = 0x600;
                    break;
            }

            SetVCPValue(handle, 0xE0, (uint)renameType + offSet);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Queries the same band with 0x8000 added. An input without a band sends nothing and
        /// returns null. The low byte 0..5 picks a preset name, and 0xFF marks a custom name,
        /// reported with the matching input-specific value.
        /// </summary>
        public static RenameInputTypes? GetRenameInputType(InputSourceTypes targetType, IntPtr? handle = null)
        {
            RenameInputTypes? type = null;

            var renameNotReady = targetType switch
            {
                InputSourceTypes.HDMI1_2 => 0x8800u,
                InputSourceTypes.DisplayPort1 => 0x8300u,
                InputSourceTypes.DisplayPort2 => 0x8500u,
                InputSourceTypes.USBC => 0x8600u,
                _ => 0u
            };

            if (renameNotReady != 0)
            {
                SetVCPValue(handle, 0xE0, renameNotReady);
                if (GetVCPValue(handle, 0xE0) is uint x)
                {
                    switch (x & 0xff)
                    {
                        case 0: type = RenameInputTypes.Default; break;
                        case 1: type = RenameInputTypes.Rename1; break;
                        case 2: type = RenameInputTypes.Rename2; break;
                        case 3: type = RenameInputTypes.Rename3; break;
                        case 4: type = RenameInputTypes.Rename4; break;
                        case 5: type = RenameInputTypes.Rename5; break;
                        case 0xff:
                            if (targetType == InputSourceTypes.HDMI1_2)
                            {
                                type = RenameInputTypes.IsCustom_HDMI1_2;
                            }
                            else if (targetType == InputSourceTypes.DisplayPort1)
                            {
                                type = RenameInputTypes.IsCustom_DisplayPort1;
                            }
                            else if (targetType == InputSourceTypes.DisplayPort2)
                            {
                                type = RenameInputTypes.IsCustom_DisplayPort2;
                            }
                            else if (targetType == InputSourceTypes.USBC)
                            {
                                type = RenameInputTypes.IsCustom_USB_Type_C;
                            }
                            break;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Writes 0x3601 to 0xE1. GetPowerModeIsPerformance queries with 0xB600, which is 0x3600
        /// plus 0x8000.
        /// </summary>
        public static async Task SetPowerModeToPerformance(IntPtr? handle = null, int delayTime = _delayTime)
        {
            SetVCPValue(handle, 0xE1, 0x3601);
            await Task.Delay(delayTime);
        }

        /// <summary>
        /// Only 0x3601 counts as performance. Any other non-sentinel reading returns false, and a
        /// failed read or the sentinel returns null.
        /// </summary>
        public static bool? GetPowerModeIsPerformance(IntPtr? handle = null)
        {
            var ready = 0xB600u;
            SetVCPValue(handle, 0xE1, ready);
            if (GetVCPValue(handle, 0xE1) is uint x && x != VCP_DEFAULT)
            {
                if (x == 0x3601)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return null;
        }


        /// <summary>
        /// Reads a custom picture mode's name as character codes, four per step. Each step writes
        /// the next query code to 0xE0, starting at 0xA000, 0xA100 or 0xA200 and adding one per
        /// step, and reads current and maximum. Bytes are taken in the order max high, max low,
        /// current high, current low, and the first zero byte ends the name. Modes other than the
        /// three custom ones skip the loop and return null.
        /// </summary>
        public static string GetCustomPictureName(PictureModes mode, IntPtr? handle = null)
        {
            string picName = null;

            uint baseCode = 0;
            if (mode == PictureModes.GamingCustom1)
            {
                baseCode = 0xA000;
            }
            else if (mode == PictureModes.GamingCustom2)
            {
                baseCode = 0xA100;
            }
            else if (mode == PictureModes.GamingCustom3)
            {
                baseCode = 0xA200;
            }

            bool status = true;
            List<uint> valueArray = new List<uint>();
            // The loop has no step limit. It stops only on a failed read, a sentinel in either
            // value, or a zero byte.
            for (; status && baseCode != 0; baseCode++)
            {
                uint current = 0;
                uint max = 0;
                SetVCPValue(handle, 0xE0, baseCode);
                status = GetVCPValueAndMaxValue(handle, 0xE0, ref current, ref max);
                if (!status || current == VCP_DEFAULT || max == VCP_DEFAULT)
                {
                    break;
                }

                // For example, max 0x4142 and current 0x4300 add 0x41, 0x42 and 0x43, and then the
                // zero low byte ends the name.
                uint first = (max & 0xff00) >> 8;
                uint second = (max & 0xff);
                uint third = (current & 0xff00) >> 8;
                uint fouth = (current & 0xff);
                if (first == 0)
                {
                    break;
                }
                else
                {
                    valueArray.Add(first);
                }

                if (second == 0)
                {
                    break;
                }
                else
                {
                    valueArray.Add(second);
                }

                if (third == 0)
                {
                    break;
                }
                else
                {
                    valueArray.Add(third);
                }

                if (fouth == 0)
                {
                    break;
                }
                else
                {
                    valueArray.Add(fouth);
                }
            }

            if (valueArray.Count > 0)
            {
                StringBuilder ascii = new StringBuilder();
                foreach (var item in valueArray)
                {
                    int value = (int)item;
                    try
                    {
                        // Each byte becomes the char with that code. An exception is logged and
                        // that byte is skipped, so the name continues without it.
                        char stringValue = Convert.ToChar(value);
                        ascii.Append(stringValue);
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error(ex.ToString());
                    }
                }

                picName = ascii.ToString();
            }

            return picName;
        }

        /// <summary>
        /// Queries 0xDC with 0x8800 and reads bits 0, 1 and 2 as support for custom modes 1, 2 and
        /// 3. A failed read or the sentinel gives an empty list.
        /// </summary>
        public static List<PictureModes> GetCustomPictureSupport(IntPtr? handle = null)
        {
            List<PictureModes> results = new List<PictureModes>();
            SetVCPValue(handle, 0xDC, 0x8800);
            if (GetVCPValue(handle, 0xDC) is uint x && x != VCP_DEFAULT)
            {
                if ((x & 0x1) == 1)
                {
                    results.Add(PictureModes.GamingCustom1);
                }

                if ((x & 0x2) == 2)
                {
                    results.Add(PictureModes.GamingCustom2);
                }

                if ((x & 0x4) == 4)
                {
                    results.Add(PictureModes.GamingCustom3);
                }
            }

            return results;
        }

        /// <summary>
        /// Makes a single write of 0x27FF to 0xE1, with no pause afterwards.
        /// </summary>
        public static void ExitAllMenus(IntPtr? handle = null)
        {
            SetVCPValue(handle, 0xE1, 0x27FF);
        }

        /// <summary>
        /// Reads a string four bytes per step, in the same way as GetCustomPictureName, starting at
        /// query 0x9C00 on 0xF5. It returns null when the first step yields no byte.
        /// </summary>
        public static string GetMonitorFWPackage(IntPtr? handle = null)
        {
            string picName = null;

            uint baseCode = 0x9C00;
            bool status = true;
            List<uint> valueArray = new List<uint>();
            for (; status && baseCode != 0; baseCode++)
            {
                uint current = 0;
                uint max = 0;
                SetVCPValue(handle, 0xF5, baseCode);
                status = GetVCPValueAndMaxValue(handle, 0xF5, ref current, ref max);
                if (!status || current == VCP_DEFAULT || max == VCP_DEFAULT)
                {
                    break;
                }

                uint first = (max & 0xff00) >> 8;
                uint second = (max & 0xff);
                uint third = (current & 0xff00) >> 8;
                uint fouth = (current & 0xff);
                if (first == 0)
                {
                    break;
                }
                else
                {
                    valueArray.Add(first);
                }

                if (second == 0)
                {
                    break;
                }
                else
                {
                    valueArray.Add(second);
                }

                if (third == 0)
                {
                    break;
                }
                else
                {
                    valueArray.Add(third);
                }

                if (fouth == 0)
                {
                    break;
                }
                else
                {
                    valueArray.Add(fouth);
                }
            }

            if (valueArray.Count > 0)
            {
                StringBuilder ascii = new StringBuilder();
                foreach (var item in valueArray)
                {
                    int value = (int)item;
                    try
                    {
                        char stringValue = Convert.ToChar(value);
                        ascii.Append(stringValue);
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error(ex.ToString());
                    }
                }

                picName = ascii.ToString();
            }

            return picName;
        }

        #endregion //HSA Only

        #region Utils

        /// <summary>
        /// Builds the mask that GetCrosshairStyle decodes: the n-th entry in enumeration order sets
        /// bit n when true. For example, {false, true, true} gives 2 + 4 = 6. Both methods rely on
        /// the table enumerating in the same order.
        /// </summary>
        private static uint GetStyleCode(Dictionary<CrosshairStyle, bool> table)
        {
            uint code = 0;
            var index = 0;
            foreach (var style in table)
            {
                if (style.Value)
                {
                    code = code + (uint)(1 << index);
                }

                index += 1;
            }

            return code;
        }

        /// <summary>
        /// The three version checks each return true only for QCM_32 and Q27i. They are separate
        /// methods, used by GetLedBrightness, GetCrosshairColor and GetFPSCounterStatus
        /// respectively.
        /// </summary>
        public static bool OldLightingVer(DisplayProductEnum display)
        {
            if (display == DisplayProductEnum.QCM_32 || display == DisplayProductEnum.Q27i)
                return true;

            return false;
        }

        public static bool OldCrosshairVer(DisplayProductEnum display)
        {
            if (display == DisplayProductEnum.QCM_32 || display == DisplayProductEnum.Q27i)
                return true;

            return false;
        }

        public static bool OldFPSVer(DisplayProductEnum display)
        {
            if (display == DisplayProductEnum.QCM_32 || display == DisplayProductEnum.Q27i)
                return true;

            return false;
        }
        #endregion

    }
}

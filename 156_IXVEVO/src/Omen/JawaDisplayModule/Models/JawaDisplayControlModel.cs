/*
 * Drives a connected monitor's on-screen features by writing and reading VCP feature codes, and
 * keeps the chosen settings in profile storage. Public setters turn an enum or value into a number
 * and call SetVCPValue, which targets the first display in
 * AccessoryDisplayHelper.Instance.ConnectedJawa, pauses 50 ms after the device call and logs
 * instead of throwing. SetDisplayConfiguration chains those setters in a fixed order with extra
 * pauses, while SaveDisplayInfo and GetDisplayConfiguration store and load a DisplayDataInfo under
 * Display/DisplayInfo. Color and style codes come from ColorList positions and from a five-bit
 * style mask read back from the device.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.JawaDisplayModule.Models
{
    public class JawaDisplayControlModel : IJawaDisplayControlModel
    {
        public async Task SetFPSCounterStatus(OnOffSwitch status)
        {
            await SetVCPValue(0xE4, (uint)status);
        }

        public async Task SetFPSCounterLocation(FPSCounterLocation location)
        {
            await SetVCPValue(0xEE, (uint)location);
        }

        public async Task SetCrosshairStatus(OnOffSwitch status)
        {
            await SetVCPValue(0xF4, (uint)status);
        }

        public async Task SetResponseTime(ResponseTime responseTime)
        {
            await SetVCPValue(0xE3, (uint)responseTime);
        }

        /// <summary>
        /// Both overlays are switched off before color, position, style and counter location are
        /// written, and each is switched back on only if dataInfo asks for it; response time is
        /// written last. Pauses of DelayTime separate these stages, on top of each write's own 50
        /// ms pause.
        /// </summary>
        public async Task SetDisplayConfiguration(DisplayDataInfo dataInfo)
        {
            await SetFPSCounterStatus(OnOffSwitch.OFF);
            await SetCrosshairStatus(OnOffSwitch.OFF);
            await Task.Delay(JawaDisplayConst.DelayTime);

            await SetCrosshairColor(dataInfo.CrosshairColor);
            await SetCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y, dataInfo.CrosshairOverlayStatus);
            await SetCrosshairStyleTable(dataInfo.CrosshairStyleTable);
            await SetFPSCounterLocation(dataInfo.FpsCounterLocation);
            await Task.Delay(JawaDisplayConst.DelayTime);

            if (dataInfo.FpsCounterStatus == OnOffSwitch.ON)
            {
                await Task.Delay(JawaDisplayConst.DelayTime);
                await SetFPSCounterStatus(OnOffSwitch.ON);
            }
            if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.ON)
            {
                await Task.Delay(JawaDisplayConst.DelayTime);
                await SetCrosshairStatus(OnOffSwitch.ON);
            }
            await Task.Delay(JawaDisplayConst.DelayTime);

            await SetResponseTime(dataInfo.ResponseTime);
        }

        /// <summary>
        /// Only updates the stored profile entry; nothing is sent to the monitor.
        /// </summary>
        public void SaveDisplayInfo(DisplayDataInfo dataInfo)
        {
            MonitorStorageHelper.SetProfileValue("Display", "DisplayInfo", dataInfo);
        }

        /// <summary>
        /// The device writes cover only the counter, its location, response time and code 0xFA,
        /// while the whole default is stored, including the crosshair off and centered.
        /// </summary>
        public async Task ResetMonitorConfiguration()
        {
            // FPS Counter : OFF
            await SetFPSCounterStatus(OnOffSwitch.OFF);
            // FPS Counter location : Center Bottom
            await SetFPSCounterLocation(FPSCounterLocation.CenterBottom);
            // Response time : Normal
            await SetResponseTime(ResponseTime.Standard);
            // Crosshair color : Red
            await SetVCPValue(0xFA, 0x1);

            MonitorStorageHelper.SetProfileValue("Display", "DisplayInfo", JawaDisplayHelper.DefaultConfiguration);
        }

        /// <summary>
        /// A missing entry returns JawaDisplayHelper's cached default object, so a caller that
        /// changes it also changes the default for later callers.
        /// </summary>
        public Task<DisplayDataInfo> GetDisplayConfiguration()
        {
            DisplayDataInfo readInfo = MonitorStorageHelper.GetProfileValue<DisplayDataInfo>("Display", "DisplayInfo", "");
            if (readInfo == null)
            {
                return Task.FromResult(JawaDisplayHelper.DefaultConfiguration);
            }
            else
            {
                return Task.FromResult(readInfo);
            }
        }

        /// <summary>
        /// Sends the color's ColorList index plus one, matched on Color.ToString() text such as
        /// #FFFF0000. An unmatched color gives index -1, which in default unchecked arithmetic
        /// wraps to code 0.
        /// </summary>
        public async Task SetCrosshairColor(System.Windows.Media.Color color)
        {
            uint idx = (uint)JawaDisplayHelper.ColorList.FindIndex(str
                => str == color.ToString()) + 1;
            await SetVCPValue(0xF6, idx);
        }

        /// <summary>
        /// Writes a single style as its enum value plus one, whereas reading 0xF5 returns a mask of
        /// all styles.
        /// </summary>
        public async Task SetCrosshairStyle(CrosshairStyle style)
        {
            uint data = (uint)style + 1;
            await SetVCPValue(0xF5, data);
        }

        /// <summary>
        /// Writes only the styles whose wanted state differs from the mask read back from 0xF5,
        /// pausing 50 ms after each write. For example, a read of 5 (binary 00101) means Dot and
        /// Side are on, so a table with Dot, Cross and Side on triggers one write, for Cross. A
        /// failed read gives 0, which makes every wanted style differ.
        /// </summary>
        public async Task SetCrosshairStyleTable(System.Collections.Generic.Dictionary<CrosshairStyle, bool> styleTable)
        {
            object currentIndex = await GetVCPValue(0xF5);
            System.Collections.Generic.Dictionary<CrosshairStyle, bool> oldTable = GetCrosshairStyleTable(currentIndex);

            await Task.Delay(50);
            foreach (var newData in styleTable)
            {
                // oldTable holds only the five known styles; any other key throws
                // KeyNotFoundException.
                if (newData.Value != oldTable[(CrosshairStyle)newData.Key])
                {
                    await SetCrosshairStyle(newData.Key);
                    await Task.Delay(50);
                }
            }
        }

        /// <summary>
        /// X and then Y, each cast to uint, go to two separate codes.
        /// </summary>
        public async Task SetCrosshairPosition(int X, int Y, OnOffSwitch status)
        {
            await SetVCPValue(0xF7, (uint)X);

            await SetVCPValue(0xF8, (uint)Y);
        }

        /// <summary>
        /// Inverse of the color setter: code 0 gives opaque red, and code n gives ColorList[n - 1]
        /// through the converter, so 3 yields the third entry.
        /// </summary>
        private System.Windows.Media.Color GetCrosshairColor(object colorCode)
        {
            System.Windows.Media.Color defaultColor = new System.Windows.Media.Color();
            defaultColor.A = 255;
            defaultColor.R = 255;
            defaultColor.G = 0;
            defaultColor.B = 0;

            System.Windows.Media.Color result;
            int coo = Convert.ToInt32(colorCode);

            if (coo == 0)
            {
                result = defaultColor;
            }
            else
            {
                System.Windows.Media.SolidColorBrush scb = (SolidColorBrush)Omen.Core.UI.Common.Converter.KBAdvColorConverter.conv.
                    ConvertFromString(JawaDisplayHelper.ColorList[coo - 1]);
                result = scb.Color;
            }
            return result;
        }

        /// <summary>
        /// Bit 0 is Dot, bit 1 Cross, bit 2 Side, bit 3 X and bit 4 Circle; higher bits are
        /// ignored.
        /// </summary>
        private System.Collections.Generic.Dictionary<CrosshairStyle, bool> GetCrosshairStyleTable(object styleCode)
        {
            int scc = Convert.ToInt32(styleCode);
            var dic = new System.Collections.Generic.Dictionary<CrosshairStyle, bool>()
            {
                { CrosshairStyle.Dot, Convert.ToBoolean(scc & 0x01) },
                { CrosshairStyle.Cross, Convert.ToBoolean(scc >> 1 & 0x01) },
                { CrosshairStyle.Side, Convert.ToBoolean(scc >> 2 & 0x01) },
                { CrosshairStyle.X, Convert.ToBoolean(scc >> 3 & 0x01) },
                { CrosshairStyle.Circle, Convert.ToBoolean(scc >> 4 & 0x01) }
            };
            return dic;
        }

        // if NtStatus is "0": Success
        // if NtStatus is not"0": Failed
        private async Task<NtStatus> SetVCPValue(uint code, uint data)
        {
            // Returns STATUS_OBJECT_NAME_NOT_FOUND when no display is connected or the call
            // throws. Failures are only logged, and the callers in this class ignore the result.
            var resultState = NtStatus.STATUS_OBJECT_NAME_NOT_FOUND;
            try
            {
                nint? device = GetConnectedDisplay();
                if (device.HasValue)
                {
                    resultState = MonitorVCPConfiguration.SetVCPFeature(device.Value, code, data);
                    await Task.Delay(50);
                }
            }
            catch (Exception ex)
            {
                this.LogError(ex.ToString());
                resultState = NtStatus.STATUS_OBJECT_NAME_NOT_FOUND;
            }

            if (resultState != NtStatus.STATUS_SUCCESS)
            {
                this.LogError(String.Format(JawaDisplayConst.VCPSetMessage, code, resultState.ToString()));
            }

            return resultState;
        }

        // GetVCPValue IXVEVO JAWA 27
        private async Task<object> GetVCPValue(uint code)
        {
            // Returns the current value boxed as uint, or 0 when no display is found or the read
            // fails; the maximum value only reaches the log.
            var resultState = NtStatus.STATUS_OBJECT_NAME_NOT_FOUND;
            uint currentValue = 0;
            uint maximumValue = 0;
            try
            {
                nint? device = GetConnectedDisplay();
                if (device.HasValue)
                {
                    resultState = Core.Common.Monitor.MonitorVCPConfiguration.GetVCPFeature(device.Value, code, out currentValue, out maximumValue);
                    await Task.Delay(50);
                }
            }
            catch (Exception ex)
            {
                this.LogError(ex.ToString());
                resultState = NtStatus.STATUS_OBJECT_NAME_NOT_FOUND;
            }

            if (resultState != NtStatus.STATUS_SUCCESS)
            {
                this.LogError(String.Format(JawaDisplayConst.VCPGetMessage, code, resultState.ToString(), currentValue, maximumValue));
            }

            return currentValue;
        }

        /// <summary>
        /// Parses the value's decimal text as enum T, so a failed read's 0 becomes T's zero value.
        /// </summary>
        private async Task<T> GetVCPValue<T>(uint code)
        {
            uint _currentValue = 0;
            object value = await GetVCPValue(code);
            if (value != null)
            {
                _currentValue = (uint)value;
            }

            return (T)Enum.Parse(typeof(T), _currentValue.ToString());
        }

        /// <summary>
        /// Uses the first entry of ConnectedJawa when several exist; an empty list logs and returns
        /// null.
        /// </summary>
        private nint? GetConnectedDisplay()
        {
            if (AccessoryDisplayHelper.Instance.ConnectedJawa.Count == 0)
            {
                this.LogError(JawaDisplayConst.DeviceDoNotAvailable);
                return null;
            }
            return AccessoryDisplayHelper.Instance.ConnectedJawa[0];
        }
    }

}

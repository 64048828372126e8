/*
 * Reads and writes a monitor's overlay settings (FPS counter, its location, crosshair status,
 * color, style and position, and response time), each as one VCP feature code: writes go through
 * the base model's SetVCPValueAsync and reads through MonitorVCPConfiguration.GetVCPFeature.
 * SetDisplayConfiguration applies a whole DisplayDataInfo in a fixed order, and
 * GetDisplayConfiguration reads the same codes back, turning raw numbers into enums, a Color and a
 * style table. Calls are spaced by pauses of _delayTime milliseconds.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class AccessoryMonitorDisplayControlModel : AccessoryMonitorBaseModel, IAccessoryMonitorDisplayControlModel
    {
        /// <summary>
        /// Pause in milliseconds used between VCP calls. This class never assigns it, so it stays 0
        /// unless a derived model sets it, and then every Task.Delay here completes at once.
        /// </summary>
        protected int _delayTime;

        public AccessoryMonitorDisplayControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }

        /// <summary>
        /// The enum's numeric value is written to code 0xE4, the same code GetDisplayConfiguration
        /// reads back into FpsCounterStatus; the optional handle is passed on unchanged.
        /// </summary>
        public virtual async Task SetFPSCounterStatus(OnOffSwitch status, IntPtr? handle = null)
        {
            
            await SetVCPValueAsync(0xE4, (uint)status, handle);
        }

        public virtual async Task SetFPSCounterLocation(FPSCounterLocation location, IntPtr? handle = null)
        {
            await SetVCPValueAsync(0xEE, (uint)location, handle);
        }

        public virtual async Task SetCrosshairStatus(OnOffSwitch status, IntPtr? handle = null)
        {
            await SetVCPValueAsync(0xF4, (uint)status, handle);
        }

        public virtual async Task SetResponseTime(ResponseTime responseTime, IntPtr? handle = null)
        {
            await SetVCPValueAsync(0xE3, (uint)responseTime, handle);
        }

        /// <summary>
        /// Both overlays are switched off before color, position, style and counter location are
        /// written, and each is switched back on only when dataInfo marks it ON, so an overlay set
        /// to OFF stays off; response time is written last, after a final pause.
        /// </summary>
        public virtual async Task SetDisplayConfiguration(DisplayDataInfo dataInfo, IntPtr? handle = null)
        {

            await SetFPSCounterStatus(OnOffSwitch.OFF, handle);

            await SetCrosshairStatus(OnOffSwitch.OFF, handle);

            await Task.Delay(_delayTime);

            await SetCrosshairColor(dataInfo.CrosshairColor, handle);

            await SetCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y, handle);

            // Uses the table overload, which reads the monitor's current style bits first and
            // writes only the styles whose flag differs.
            await SetCrosshairStyle(dataInfo.CrosshairStyleTable, handle);

            await SetFPSCounterLocation(dataInfo.FpsCounterLocation, handle);

            await Task.Delay(_delayTime);

            if (dataInfo.FpsCounterStatus == OnOffSwitch.ON)
            {
                await Task.Delay(_delayTime);
                await SetFPSCounterStatus(OnOffSwitch.ON, handle);
            }

            if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.ON)
            {
                await Task.Delay(_delayTime);
                await SetCrosshairStatus(OnOffSwitch.ON, handle);
            }

            await Task.Delay(_delayTime);

            await SetResponseTime(dataInfo.ResponseTime, handle);
        }

        /// <summary>
        /// Writes counter status, counter location and response time directly, then writes 1 to
        /// code 0xFA; crosshair color, style and position are not written by this method.
        /// </summary>
        public virtual async Task ResetMonitorConfiguration()
        {
            await SetFPSCounterStatus(OnOffSwitch.OFF);

            await SetFPSCounterLocation(FPSCounterLocation.RightBottom);

            await SetResponseTime(Core.Model.DataStructure.AccessoryMonitor.Enums.ResponseTime.Off);

            await SetVCPValueAsync(0xFA, 1);
        }

        /// <summary>
        /// Reads each code one after another, so every read adds its own _delayTime pause. A read
        /// that never reaches the monitor returns 0, which becomes enum value 0, the default red
        /// color, an all-false style table or position 0.
        /// </summary>
        public virtual async Task<DisplayDataInfo> GetDisplayConfiguration()
        {

            DisplayDataInfo dataInfo = new DisplayDataInfo();
            dataInfo.FpsCounterStatus = await GetVCPValue<OnOffSwitch>(0xE4);

            dataInfo.FpsCounterLocation = await GetVCPValue<FPSCounterLocation>(0xEE);

            dataInfo.CrosshairOverlayStatus = await GetVCPValue<OnOffSwitch>(0xF4);
           

            dataInfo.CrosshairColor = GetCrosshairColor(await GetVCPValue(0xF6));

            dataInfo.CrosshairStyleTable = GetCrosshairStyleTable(await GetVCPValue(0xF5));

            // The raw value is a boxed uint, so Convert.ToInt32 throws OverflowException for any
            // value above int.MaxValue.
            dataInfo.Position_X = Convert.ToInt32(await GetVCPValue(0xF7));

            dataInfo.Position_Y = Convert.ToInt32(await GetVCPValue(0xF8));

            dataInfo.ResponseTime = await GetVCPValue<ResponseTime>(0xE3);


            return dataInfo;
        }

        /// <summary>
        /// The monitor stores the color as a 1-based index into the product's color list, matched
        /// by exact string equality with color.ToString(). A match at list position 2 writes 3; a
        /// color not in the list gives -1 + 1 = 0, the code that GetCrosshairColor reads as red.
        /// </summary>
        public virtual async Task SetCrosshairColor(Color color, IntPtr? handle = null)
        {
            uint index = (uint)(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct).FindIndex(str => str == color.ToString()) + 1);
            await SetVCPValueAsync(0xF6, index, handle);
        }

        public virtual async Task SetCrosshairStyle(CrosshairStyle style, IntPtr? handle = null)
        {
            // Style numbers are written shifted up by one, so the enum value 0 is sent as 1.
            await SetVCPValueAsync(0xF5, (uint)style + 1, handle);
        }

        /// <summary>
        /// Calls the single-style setter once for each entry whose wanted flag differs from the
        /// monitor's current bit; matching entries cause no write. A key that is not one of the
        /// five styles decoded by GetCrosshairStyleTable throws KeyNotFoundException.
        /// </summary>
        public virtual async Task SetCrosshairStyle(Dictionary<CrosshairStyle, bool> styleTable, IntPtr? handle = null)
        {
            var oldTable = GetCrosshairStyleTable(await GetVCPValue(0xF5, handle));

            await Task.Delay(_delayTime);

            foreach (var item in styleTable)
            {
                if (item.Value!=oldTable[item.Key])
                {
                    await SetCrosshairStyle(item.Key, handle);
                    await Task.Delay(_delayTime);
                }
            }
        }

        public virtual async Task SetCrosshairPosition(int X, int Y, IntPtr? handle = null)
        {
            await SetVCPValueAsync(0xF7, (uint)X, handle);
            await SetVCPValueAsync(0xF8, (uint)Y, handle);
        }

        /// <summary>
        /// Index 0 maps to opaque red. Any other index n takes list entry n - 1 and converts it
        /// through the brush converter, so an index past the end of the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private Color GetCrosshairColor(object colorCode)
        {

            int index = Convert.ToInt32(colorCode);
            return index==0? new Color() { R = 255, G = 0, B = 0, A=255 } : ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct)[index - 1])).Color;
        }

        /// <summary>
        /// Decodes a bitmask with bit 0 for NORMAL up to bit 4 for CircleDot. For example, 5
        /// (binary 00101) sets NORMAL and CROSS_POINT to true and the other three to false; bits
        /// above bit 4 are ignored.
        /// </summary>
        private Dictionary<CrosshairStyle, bool> GetCrosshairStyleTable(object styleCode)
        {
            int styles = Convert.ToInt32(styleCode);
       
            return new Dictionary<CrosshairStyle, bool>()
            {
                {CrosshairStyle.NORMAL, Convert.ToBoolean(styles & 1)},
                {CrosshairStyle.AIM, Convert.ToBoolean((styles >> 1) & 1) },
                { CrosshairStyle.CROSS_POINT, Convert.ToBoolean((styles >> 2) & 1) },
                {CrosshairStyle.Circle, Convert.ToBoolean((styles >> 3) & 1) },
                {CrosshairStyle.CircleDot, Convert.ToBoolean((styles >> 4) & 1) }
            };
        }


        /// <summary>
        /// Reads one code from the given handle or, if it is null, from GetConnectedDisplay. When
        /// there is no display, an exception, or a status other than success, it logs the error and
        /// still returns the value it has, which is 0 if the call never ran. The result is always a
        /// boxed uint.
        /// </summary>
        protected async Task<object> GetVCPValue(uint code, IntPtr? handle = null)
        {
            uint _currentValue = default;

            var nt = NtStatus.STATUS_INVALID_PARAMETER;

            try
            {

                var d = handle != null ? handle : GetConnectedDisplay();

                if (d != null)
                {
                    nt = MonitorVCPConfiguration.GetVCPFeature((IntPtr)d, code, out _currentValue, out _);

                    // The pause runs after every call that reached the monitor, whether or not it
                    // succeeded, so back-to-back reads stay _delayTime apart.
                    await Task.Delay(_delayTime);
                }

            }
            catch (Exception exp)
            {
                this.LogError(exp.ToString());

                nt = NtStatus.STATUS_INVALID_PARAMETER;
            }

            if (nt != NtStatus.STATUS_SUCCESS)
            {
                this.LogError(string.Format(AccessoryMonitorDisplayConst.VCPGetMessage, code, nt.ToString(), _currentValue));
            }

            return _currentValue;

        }

        /// <summary>
        /// Parses the number's decimal text into enum T. Enum.Parse accepts a numeric string even
        /// when no member has that value, so an unknown code yields an undefined enum value rather
        /// than an exception. No handle is passed, so this always reads from GetConnectedDisplay.
        /// </summary>
        private async Task<T> GetVCPValue<T>(uint code)
        {
            uint _currentValue = default;

            var value = await GetVCPValue(code);

            if (value != null)
            {
                _currentValue = (uint)value;
            }

            return (T)Enum.Parse(typeof(T), _currentValue.ToString());
        }

        /// <summary>
        /// This setter and the two below return a completed task without contacting the monitor; an
        /// override is needed for them to have any effect.
        /// </summary>
        public virtual Task SetAdaptiveSyncStatus(OnOffSwitch status, IntPtr? handle = null)
        {
            return Task.CompletedTask;
        }

        public virtual Task SetDisplayBrightness(int brightness, IntPtr? handle = null)
        {
            return Task.CompletedTask;
        }

        public virtual Task SetDisplayContrast(int contrast, IntPtr? handle = null)
        {
            return Task.CompletedTask;
        }
    }
}

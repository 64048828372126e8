/*
 * Writes a DisplayDataInfo to an Ewok monitor as a series of VCP values, each followed by a 30 ms
 * wait. SetDisplayDataInfo is the public entry: it turns the FPS counter and crosshair off, writes
 * colour, position, style and FPS location, turns each overlay back on only if the data enables
 * it, and finally writes the response time. GetStyleCode packs the style table into one bitmask.
 * DefaultDisplayInfo is the fallback data used by callers.
 */
using IXVEVO.Omen.Background.EwokBg;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Logger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.EwokBg
{
    /// <summary>
    /// Ewok Display控制类
    /// </summary>
    public class EwokDisplayControlHelper
    {
        /// <summary>
        /// init display data
        /// </summary>
        /// <param name="dataInfo"></param>
        /// <param name="handle"></param>
        public static async Task SetDisplayDataInfo(DisplayDataInfo dataInfo, nint handle)
        {
            //Key features | Feature setup
            await SetFPSCounterStatus(OnOffSwitch.Off, handle); // 顺序不能变 不然会覆盖颜色设置

            await SetCrosshairStatus(OnOffSwitch.Off, handle);      // 顺序不能变 不然会覆盖颜色设置
            await SetCrosshairColor(dataInfo.CrosshairColor, handle);
            await SetCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y, handle);
            await SetCrosshairStyle(dataInfo.CrosshairStyleTable, handle);
            await SetFPSCounterLocation(dataInfo.FpsCounterLocation, handle);

            // Each overlay is switched back on only when the data enables it; otherwise it stays
            // off from the first writes.
            if (dataInfo.FpsCounterStatus == OnOffSwitch.On)
            {
                await SetFPSCounterStatus(OnOffSwitch.On, handle);
            }
            if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.On)
            {
                await SetCrosshairStatus(OnOffSwitch.On, handle);
            }

            // Response time | Game Setup
            await SetResponseTime(dataInfo.ResponseTime, handle);
        }

        #region Private API Control

        /// <summary>
        /// Set FPS Counter status
        /// </summary>
        /// <param name="status"></param>
        private static async Task SetFPSCounterStatus(OnOffSwitch status, nint handle)
        {
            // Each private setter writes one VCP value and then waits _commandDelayTime, so
            // consecutive writes are always spaced apart.
            MonitorVCPConfiguration.SetVCPValue(handle, 0xE4, (uint)status);
            await Task.Delay(_commandDelayTime);
        }

        /// <summary>
        /// Set FPS screen location
        /// </summary>
        /// <param name="location"></param>
        private static async Task SetFPSCounterLocation(FPSCounterLocation location, nint handle)
        {
            MonitorVCPConfiguration.SetVCPValue(handle, 0xEE, (uint)location);
            await Task.Delay(_commandDelayTime);
        }

        /// <summary>
        /// Set Crosshair status
        /// </summary>
        /// <param name="status"></param>
        private static async Task SetCrosshairStatus(OnOffSwitch status, nint handle)
        {
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF4, (uint)status);
            await Task.Delay(_commandDelayTime);
        }

        /// <summary>
        /// Set Crosshair color
        /// </summary>
        /// <param name="color"></param>
        private static async Task SetCrosshairColor(Color color, nint handle)
        {
            // Matching uses the colour's string form, such as "#FFFFFFFF" for opaque white. List
            // position 0 is sent as 1, and a colour missing from the list gives FindIndex's -1, so
            // 0 is sent.
            var value = (uint)(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Ewok).FindIndex(str => str == color.ToString()) + 1);
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF6, value);
            await Task.Delay(_commandDelayTime);
        }

        /// <summary>
        /// Set Crosshair position
        /// </summary>
        /// <param name="position_X"></param>
        /// <param name="position_Y"></param>
        private static async Task SetCrosshairPosition(int position_X, int position_Y, nint handle)
        {
            // X and Y go out as two separate writes, each with its own wait; the defaults are 1210
            // and 650.
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF7, (uint)position_X);
            await Task.Delay(_commandDelayTime);
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF8, (uint)position_Y);
            await Task.Delay(_commandDelayTime);
        }

        /// <summary>
        /// Set crosshair style by using table
        /// </summary>
        /// <param name="style"></param>
        private static async Task SetCrosshairStyle(Dictionary<CrosshairStyle, bool> styleTable, nint handle)
        {
            var result = GetStyleCode(styleTable);
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF5, result);
            await Task.Delay(_commandDelayTime);
        }

        /// <summary>
        /// Sets one bit per enabled style, at the position given by the style's enum value;
        /// disabled styles add nothing.
        /// </summary>
        protected static uint GetStyleCode(Dictionary<CrosshairStyle, bool> styleTable)
        {
            uint result = 0;
            foreach (var item in styleTable)
            {
                if (item.Value)
                {
                    // Example: if the enabled styles had enum values 0 and 2, the result would be
                    // 1 + 4 = 5. Dictionary keys are unique, so no bit is added twice.
                    result += (uint)0x1 << (int)item.Key;
                }
            }
            return result;
        }

        /// <summary>
        /// Set Response time
        /// </summary>
        /// <param name="responseTime"></param>
        private static async Task SetResponseTime(ResponseTime responseTime, nint handle)
        {
            MonitorVCPConfiguration.SetVCPValue(handle, 0xE3, (uint)responseTime);
            await Task.Delay(_commandDelayTime);
        }

        #endregion
        /// <summary>
        /// Wait in milliseconds after every VCP write, the same length as the gaps in
        /// ApplySettingsToDisplay.
        /// </summary>
        private static readonly int _commandDelayTime = 30;

        /// <summary>
        /// A single shared instance. ResetDisplay clones it before use, while the default storage
        /// writer passes the instance itself.
        /// </summary>
        public static DisplayDataInfo DefaultDisplayInfo = new DisplayDataInfo()
        {
            FpsCounterStatus = OnOffSwitch.Off,       // FPS statues always off
            CrosshairOverlayStatus = OnOffSwitch.Off, // Crosshair statues always off
            FpsCounterLocation = FPSCounterLocation.TopRight,
            ResponseTime = ResponseTime.Off,
            CrosshairColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 255),
            CrosshairStyleTable = new Dictionary<CrosshairStyle, bool>()
                {
                    { CrosshairStyle.Small, true },
                    { CrosshairStyle.Medium, true},
                    { CrosshairStyle.Large, true },
                    { CrosshairStyle.Cross, false },
                    { CrosshairStyle.Dot, false },
                },
            Position_X = 1210,
            Position_Y = 650
        };
    }
}

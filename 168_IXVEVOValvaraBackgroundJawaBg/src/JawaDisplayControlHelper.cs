/*
 * Writes a DisplayDataInfo to a monitor through MonitorVCPConfiguration VCP codes, waiting
 * CommandDelayTime (90 ms) after each write. SetDisplayDataInfo is the only public entry. It turns
 * the FPS counter and crosshair overlay off, sets crosshair color, position and styles and the
 * counter location, turns the overlays back on only when requested, and sets the response time
 * last. Crosshair styles are handled by reading back the current style bitmask and writing only
 * the styles whose state differs. DefaultDisplayInfo supplies the fallback values used by the
 * background entry.
 */
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.JawaBg
{
    public static class JawaDisplayControlHelper
    {
        private static readonly int _commandDelayTime = JawaBackgroundConst.CommandDelayTime;

        /// <summary>
        /// Public static and mutable. Entry stores this instance directly in
        /// WriteDisplayDefaulToStorage but clones it in ResetDisplay.
        /// </summary>
        public static DisplayDataInfo DefaultDisplayInfo = new DisplayDataInfo()
        {
            FpsCounterStatus = OnOffSwitch.Off,
            CrosshairOverlayStatus = OnOffSwitch.Off,
            FpsCounterLocation = FPSCounterLocation.TopLeft,
            ResponseTime = ResponseTime.FaceRaceEsports,
            CrosshairColor = Color.FromArgb(255, 255, 0, 0),
            CrosshairStyleTable = new Dictionary<CrosshairStyle, bool>()
            {
                {CrosshairStyle.CircleDot,true },{CrosshairStyle.Sight,true },{CrosshairStyle.Cross,true },{CrosshairStyle.StretchDot,false},{CrosshairStyle.StretchCross,false },
            },
            Position_X = 1210,
            Position_Y = 650
        };

        public static async Task SetDisplayDataInfo(DisplayDataInfo dataInfo, System.IntPtr handle)
        {
            // Both overlays go off first and come back on only after color, position, style and
            // location are set, so each overlay's final on/off state is the last thing written for
            // it.
            await SetFPSCounterStatus(OnOffSwitch.Off, handle);
            await SetCrosshairStatus(OnOffSwitch.Off, handle);
            await SetCrosshairColor(dataInfo.CrosshairColor, handle);
            await SetCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y, handle);
            await SetCrosshairStyleTable(dataInfo.CrosshairStyleTable, handle);
            await SetFPSCounterLocation(dataInfo.FpsCounterLocation, handle);
            if (dataInfo.FpsCounterStatus == OnOffSwitch.On)
            {
                await SetFPSCounterStatus(OnOffSwitch.On, handle);
            }
            if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.On)
            {
                await SetCrosshairStatus(OnOffSwitch.On, handle);
            }
            await SetResponseTime(dataInfo.ResponseTime, handle);
        }

        private static async Task SetFPSCounterStatus(OnOffSwitch status,System.IntPtr handle)
        {
            MonitorVCPConfiguration.SetVCPValue(handle, 0xE4, (uint)status);
            await Task.Delay(_commandDelayTime);
        }

        private static async Task SetFPSCounterLocation(FPSCounterLocation location, System.IntPtr handle)
        {
            MonitorVCPConfiguration.SetVCPValue(handle, 0xEE, (uint)location);
            await Task.Delay(_commandDelayTime);
        }

        private static async Task SetCrosshairStatus(OnOffSwitch status, System.IntPtr handle)
        {
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF4, (uint)status);
            await Task.Delay(_commandDelayTime);
        }

        private static async Task SetCrosshairColor(Color color, System.IntPtr handle)
        {
            // Sends the one-based position of the color's string form in the Jawa crosshair color
            // list. A match at index 0 sends 1, and a color not in the list gives FindIndex -1, so
            // 0 is sent.
            uint index = (uint)(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Jawa).FindIndex(str => str == color.ToString()) + 1);
            await Task.Delay(_commandDelayTime);
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF6, index);
            await Task.Delay(_commandDelayTime);
        }

        private static async Task SetCrosshairPosition(int position_X, int position_Y, System.IntPtr handle)
        {
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF7, (uint)position_X);
            await Task.Delay(_commandDelayTime);
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF8, (uint)position_Y);
            await Task.Delay(_commandDelayTime);
        }

        private static async Task SetCrosshairStyle(CrosshairStyle style,System.IntPtr handle)
        {
            // The style's enum value plus one is sent; a style whose value is 0 is sent as 1. This
            // is called once for each style whose wanted state differs from the read-back state.
            MonitorVCPConfiguration.SetVCPValue(handle, 0xF5, (((uint)style) + 1));
            await Task.Delay(_commandDelayTime);
        }

        private static async Task SetCrosshairStyleTable(Dictionary<CrosshairStyle, bool> styleTable, System.IntPtr handle)
        {
            uint styleCode = 0;
            // If the read does not yield a uint, styleCode stays 0 and every style is treated as
            // off.
            if (MonitorVCPConfiguration.GetVCPValue(handle, 0xF5) is uint actualStyleCode)
            {
                styleCode = actualStyleCode;
            }
            await Task.Delay(_commandDelayTime);
            // For example, a read-back code of 5 (binary 00101) marks CircleDot and Cross on.
            // Against the default table, which wants CircleDot, Sight and Cross on, only Sight
            // differs, so exactly one style write is made.
            Dictionary<CrosshairStyle, bool> appliedTable = GetCrosshairStyleTable(styleCode);
            foreach (var kvp in styleTable)
            {
                // The keys of styleTable must be among the five styles built by
                // GetCrosshairStyleTable, or this indexer throws.
                if (kvp.Value != appliedTable[kvp.Key])
                {
                    await SetCrosshairStyle(kvp.Key, handle);
                }
            }
        }

        /// <summary>
        /// Bit 0 is CircleDot, bit 1 Sight, bit 2 Cross, bit 3 StretchDot and bit 4 StretchCross;
        /// higher bits are ignored.
        /// </summary>
        private static Dictionary<CrosshairStyle, bool> GetCrosshairStyleTable(object styleCode)
        {
            int custom = System.Convert.ToInt32(styleCode);
            return new Dictionary<CrosshairStyle, bool>()
            {
                {CrosshairStyle.CircleDot,System.Convert.ToBoolean((custom & 1)) },
                {CrosshairStyle.Sight,System.Convert.ToBoolean((custom >> 1) & 1) },
                {CrosshairStyle.Cross,System.Convert.ToBoolean((custom >> 2) & 1) },
                {CrosshairStyle.StretchDot,System.Convert.ToBoolean((custom >> 3) & 1)},
                {CrosshairStyle.StretchCross,System.Convert.ToBoolean((custom >> 4) & 1) },
            };
        }


        private static async Task SetResponseTime(ResponseTime responseTime, System.IntPtr handle)
        {
            // The enum value is sent as the VCP value unchanged.
            MonitorVCPConfiguration.SetVCPValue(handle, 0xE3, (uint)responseTime);
            await Task.Delay(_commandDelayTime);
        }
    }
}

/*
 * Pushes a stored display profile to a Cirrus monitor as a series of VCP writes.
 * SetDisplayDataInfo is the only public entry, and it calls the private setters in a fixed order.
 * Each setter writes one value and then waits CommandDelayTime milliseconds before returning. Most
 * settings share VCP code 0xF4 and are told apart by an offset from CirrusBackgroundConst added to
 * the value. Response time goes to code 0xEB. DefaultDisplayInfo supplies the settings used when a
 * profile has none stored.
 */
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.CirrusBg
{
    public class CirrusDisplayControlHelper
    {
        /// <summary>
        /// Entry stores this as a new profile's display data and applies a clone of it when nothing
        /// is stored. Its style table, with Dot, Chevron and Cross on and Circle off, encodes to
        /// 0b0111 = 7, so 0x1107 is written.
        /// </summary>
        public static DisplayDataInfo DefaultDisplayInfo = new DisplayDataInfo()
        {
            FpsCounterStatus = OnOffSwitch.Off,
            CrosshairOverlayStatus = OnOffSwitch.Off,
            FpsCounterLocation = FPSCounterLocation.BottomLeft,
            ResponseTime = ResponseTime.Lv01,
            CrosshairColor = System.Windows.Media.Color.FromRgb(255, 255, 255),
            CrosshairStyleTable = new Dictionary<Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle, bool>
            {
                { Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle.Dot, true },
                { Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle.Chevron, true },
                { Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle.Cross, true },
                { Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle.Circle, false },
            },
            Position_X = 890,
            Position_Y = 470
        };

        /// <summary>
        /// Both overlays are switched off first, then color, style and FPS counter location are
        /// written. An overlay is switched back on only if the profile says On, and response time
        /// comes last. That is 6 to 8 writes, each followed by an 80 ms wait, so roughly 480 to 640
        /// ms in total.
        /// </summary>
        public static async Task SetDisplayDataInfo(DisplayDataInfo dataInfo, IntPtr handle)
        {
            await SetFPSCounterStatus(OnOffSwitch.Off, handle);
            await SetCrosshairStatus(OnOffSwitch.Off, handle);
            await SetCrosshairColor(dataInfo.CrosshairColor, handle);
            await SetCrosshairStyle(dataInfo.CrosshairStyleTable, handle);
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

        private static async Task SetFPSCounterStatus(OnOffSwitch status, IntPtr handle)
        {
            // The OnOffSwitch value is written as is, with no offset, which keeps it apart from
            // the offset-based commands on the same code.
            MonitorVCPConfiguration.SetVCPValue(handle, 0xf4, (uint)status);
            await Task.Delay(CirrusBackgroundConst.CommandDelayTime);
        }

        private static async Task SetFPSCounterLocation(FPSCounterLocation location, IntPtr handle)
        {
            // The code written is ceil((location - 1) / 2) + 0x200. For example, 1 gives 0x200, 2
            // and 3 both give 0x201, and 4 gives 0x202.
            var mult = (uint)location - 1;
            var div = mult / 2;
            var remain = mult % 2;

            var finalNumber = div + remain + CirrusBackgroundConst.FPSCounterLocation_Offset;
            MonitorVCPConfiguration.SetVCPValue(handle, 0xf4, finalNumber);
            await Task.Delay(CirrusBackgroundConst.CommandDelayTime);
        }

        private static async Task SetCrosshairStatus(OnOffSwitch status, IntPtr handle)
        {
            // The status is shifted into the crosshair range, so an On/Off value v is written as
            // 0x0A00 + v.
            MonitorVCPConfiguration.SetVCPValue(handle, 0xf4, (uint)status + CirrusBackgroundConst.CrosshairStatus_Offset);
            await Task.Delay(CirrusBackgroundConst.CommandDelayTime);
        }

        private static async Task SetCrosshairColor(System.Windows.Media.Color color, IntPtr handle)
        {
            // The value written is the index of the color's "#AARRGGBB" string in the Cirrus color
            // list plus 0xB00. Index 2 gives 0xB02. A color not in the list makes FindIndex return
            // -1, which gives 0xAFF.
            var finalNumber = (uint)(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Cirrus).FindIndex(str => str == color.ToString()) + CirrusBackgroundConst.CrosshairColor_Offset);
            MonitorVCPConfiguration.SetVCPValue(handle, 0xf4, finalNumber);
            await Task.Delay(CirrusBackgroundConst.CommandDelayTime);
        }

        private static async Task SetCrosshairStyle(Dictionary<Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle, bool> styleTable, IntPtr handle)
        {
            // The style bitmask is offset into the 0x1100 range, so a mask of 5 (Dot and Cross)
            // becomes 0x1105.
            var code = GetStyleCode(styleTable);
            MonitorVCPConfiguration.SetVCPValue(handle, 0xf4, code + CirrusBackgroundConst.CrosshairStyle_Offset);
            await Task.Delay(CirrusBackgroundConst.CommandDelayTime);
        }

        /// <summary>
        /// Builds a bitmask from the style table: Dot is bit 0, Chevron bit 1, Cross bit 2 and
        /// Circle bit 3. Only entries whose value is true set their bit. A key outside these four
        /// leaves digit as the previous entry set it, or 0 if it is the first entry.
        /// </summary>
        protected static uint GetStyleCode(Dictionary<Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle, bool> styleTable)
        {
            uint res = 0;
            int digit = 0;
            foreach (var item in styleTable)
            {
                switch (item.Key)
                {
                    case Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle.Dot:
                        digit = 0;
                        break;
                    case Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle.Chevron:
                        digit = 1;
                        break;
                    case Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle.Cross:
                        digit = 2;
                        break;
                    case Core.Model.DataStructure.AccessoryMonitor.Enums.CrosshairStyle.Circle:
                        digit = 3;
                        break;
                    default:
                        break;
                }

                if (item.Value)
                {
                    res |= (uint)(1 << digit);
                }
            }
            return res;
        }

        private static async Task SetResponseTime(ResponseTime responseTime, IntPtr handle)
        {
            // The value written is one above the ResponseTime enum's numeric value.
            MonitorVCPConfiguration.SetVCPValue(handle, 0xeb, (uint)responseTime + 1);
            await Task.Delay(CirrusBackgroundConst.CommandDelayTime);
        }
    }
}

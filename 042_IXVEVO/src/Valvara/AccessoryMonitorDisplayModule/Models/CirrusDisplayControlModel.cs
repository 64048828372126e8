/*
 * Drives a product's on-screen overlay (FPS counter, crosshair colour, style and position) and its
 * response time. Most overlay features go through VCP code 0xF4, and each setter adds its own
 * offset to the value: none for FPS status, 0x200 for location, 0xA00 for crosshair status, 0xB00
 * for colour and 0x1100 for style. The configuration is read only from profile storage and falls
 * back to the Cirrus defaults. Applying a configuration first hides both overlays, writes their
 * properties, and then re-enables only those that are requested.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using System;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class CirrusDisplayControlModel : EwokDisplayControlModel
    {
        public CirrusDisplayControlModel(DisplayProductEnum displayProduct) : base(displayProduct) { }

        /// <summary>
        /// Both overlays are switched off before colour, style and location change, and each is
        /// turned back on only when its stored status is On, with a pause before it. Response time
        /// is written last.
        /// </summary>
        public override async Task SetDisplayConfiguration(DisplayDataInfo dataInfo, nint? handle = null)
        {
            await SetFPSCounterStatus(OnOffSwitch.Off, handle);
            await SetCrosshairStatus(OnOffSwitch.Off, handle);
            await Task.Delay(_delayTime);
            await SetCrosshairColor(dataInfo.CrosshairColor, handle);
            await SetCrosshairStyle(dataInfo.CrosshairStyleTable, handle);
            await SetFPSCounterLocation(dataInfo.FpsCounterLocation, handle);
            await Task.Delay(_delayTime);
            if (dataInfo.FpsCounterStatus == OnOffSwitch.On) {
                await Task.Delay(_delayTime);
                await SetFPSCounterStatus(OnOffSwitch.On, handle);
            }

            if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.On) {
                await Task.Delay(_delayTime);
                await SetCrosshairStatus(OnOffSwitch.On, handle);
            }
            await Task.Delay(_delayTime);
            await SetResponseTime(dataInfo.ResponseTime, handle);
        }

        public override async Task SetFPSCounterStatus(OnOffSwitch status, nint? handle = null)
        {
            await SetVCPValueAsync(0xF4, (uint)status, handle);
        }

        public override async Task SetFPSCounterLocation(FPSCounterLocation location, nint? handle = null)
        {
            // Maps the location's underlying value to a 0x200-based code: 1 gives 0x200, 2 and 3
            // both give 0x201, and 4 gives 0x202 (for 4, v=3, a=1, b=1).
            var v = (int)location - 1;
            var a = (uint)v / 2;
            var b = (uint)v % 2;
            var value = a + b + 0x200;
            await SetVCPValueAsync(0xF4, value, handle);
        }

        public override async Task SetCrosshairStatus(OnOffSwitch status, nint? handle = null)
        {
            await SetVCPValueAsync(0xF4, (uint)status + 0xA00, handle);
        }

        public override async Task SetCrosshairColor(Color color, nint? handle = null)
        {
            // The colour's WPF string form (#AARRGGBB) is looked up in the product's colour list,
            // so index 2 writes 0xB02. A colour not in the list gives -1, which the unchecked uint
            // arithmetic turns into 0xAFF.
            uint value = (uint)AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct).FindIndex(str => str == color.ToString()) + 0xB00;
            await SetVCPValueAsync(0xF4, value, handle);
        }

        public override async Task SetCrosshairPosition(int X, int Y, nint? handle = null)
        {
            await SetVCPValueAsync(0xE4, (uint)X, handle);
            await SetVCPValueAsync(0xE5, (uint)Y, handle);
        }

        /// <summary>
        /// Same encoding as the base class, but without the 350 ms pause after the write.
        /// </summary>
        public override async Task SetResponseTime(ResponseTime responseTime, nint? handle = null)
        {
            await SetVCPValueAsync(0xEB, (uint)(responseTime + 1), handle);
        }

        public override async Task SetCrosshairStyle(System.Collections.Generic.Dictionary<CrosshairStyle, bool> styleTable, nint? handle = null)
        {
            uint value = GetStyleCode(styleTable);
            // The style bitmask sits in the low bits above 0x1100; Plus and Circle together give
            // 0b1010, so 0x110A is written.
            await SetVCPValueAsync(0xF4, value + 0x1100, handle);
        }

        /// <summary>
        /// Reads only from profile storage and never from the monitor. The fallback always uses the
        /// Cirrus defaults, whatever _displayProduct holds.
        /// </summary>
        public override Task<DisplayDataInfo> GetDisplayConfiguration()
        {
            var displayInfo = MonitorStorageHelper.GetProfileValue<DisplayDataInfo>("Display", "DisplayInfo", GetProfileRootName(_displayProduct), (object)null);
            if (displayInfo == null) {
                return Task.FromResult(AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Cirrus));
            } else {
                return Task.FromResult(displayInfo);
            }
        }

        public override async Task ResetMonitorConfiguration()
        {
            // These fixed writes follow one another with no pauses. 0xA05 falls in the 0xA00 range
            // that SetCrosshairStatus uses. The defaults are saved to the profile after the
            // writes.
            await SetVCPValueAsync(0xF4, 3, default);
            await SetResponseTime(ResponseTime.Off, default);
            await SetVCPValueAsync(0xF4, 0xA05, default);
            SaveProfileData("Display", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Cirrus), false);
        }

        /// <summary>
        /// Builds a bitmask with Dot as bit 0, Plus as bit 1, Cross as bit 2 and Circle as bit 3,
        /// setting a bit only for entries marked true. A key outside these four cases reuses the
        /// index left by the previous entry, or 0 when it comes first.
        /// </summary>
        protected override uint GetStyleCode(System.Collections.Generic.Dictionary<CrosshairStyle, bool> styleTable)
        {
            uint value = 0;
            int index = 0;
            foreach (var item in styleTable) {
                switch (item.Key) {
                    case CrosshairStyle.Dot: {
                            index = 0;
                            break;
                        }
                    case CrosshairStyle.Plus: {
                            index = 1;
                            break;
                        }
                    case CrosshairStyle.Cross: {
                            index = 2;
                            break;
                        }
                    case CrosshairStyle.Circle: {
                            index = 3;
                            break;
                        }
                }
                if (item.Value) {
                    value |= ((uint)1) << index;
                }
            }
            return value;
        }

    }
}

/*
 * Drives the Ewok monitor's display page through VCP writes. The reset writes fixed values and
 * then stores Ewok's default configuration. The read returns the stored profile, or those defaults
 * when nothing is stored. The crosshair style and colour are turned into the numeric codes written
 * to the monitor.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class EwokDisplayControlModel : AccessoryMonitorDisplayControlModel
    {
        public EwokDisplayControlModel(DisplayProductEnum displayProduct) : base(displayProduct) 
        { 
            // Shorter than the 50 that Jawa and Rath set in their constructors.
            _delayTime = 10;
        }

        public override async Task ResetMonitorConfiguration()
        {
            // This reset does not call the base reset. The writes run one after another, and a
            // failed await stops the sequence before the profile is saved.
            await SetFPSCounterStatus(OnOffSwitch.Off);
            await SetFPSCounterLocation(FPSCounterLocation.North);
            await SetResponseTime(ResponseTime.Standard);
            await SetVCPValueAsync(0x00FA, 0x01);
            SaveProfileData("Display",
                            "DisplayInfo",
                            AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Ewok));
        }

        public override Task<DisplayDataInfo> GetDisplayConfiguration()
        {
            var config = MonitorStorageHelper.GetProfileValue<DisplayDataInfo>("Display",
                                                      "DisplayInfo",
                                                      GetProfileRootName(_displayProduct));

            // The fallback is always Ewok's defaults, whatever product the model was built for.
            return config == null ? Task.FromResult(AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Ewok)) : Task.FromResult(config);
        }

        public override async Task SetCrosshairStyle(Dictionary<CrosshairStyle, bool> styleTable, nint? handle = null)
        {
            var styleCode = GetStyleCode(styleTable);
            await SetVCPValueAsync(0x00F5, styleCode, handle);
        }

        public override async Task SetCrosshairColor(Color color, nint? handle = null)
        {
            // The code is the colour's one-based position in the product's list: the third entry
            // (index 2) gives 3, and a colour not in the list gives FindIndex's -1 plus one, which
            // is 0.
            var colorCode = (uint)(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct).FindIndex(str => str == color.ToString()) + 1);
            await SetVCPValueAsync(0x00F6, colorCode, handle);
        }

        protected virtual uint GetStyleCode(Dictionary<CrosshairStyle, bool> styleTable)
        {
            uint styleCode = 0;
            foreach (var styleStatus in styleTable)
            {
                if (styleStatus.Value == true)
                {
                    // Each style marked true sets the bit numbered by its enum value, so true
                    // entries with values 0 and 2 give 1 | 4 = 5. An empty table or one with every
                    // entry false gives 0.
                    styleCode = styleCode | (uint)1 << (int)styleStatus.Key;
                }
            }
            return styleCode;
        }
    }
}

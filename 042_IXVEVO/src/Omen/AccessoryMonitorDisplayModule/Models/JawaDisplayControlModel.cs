/*
 * Display page model for Jawa. The reset reuses the base reset and then saves Jawa's default
 * configuration; the read returns the stored profile, or those defaults when none is stored.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class JawaDisplayControlModel : AccessoryMonitorDisplayControlModel
    {
        public JawaDisplayControlModel(DisplayProductEnum displayProduct) : base(displayProduct) 
        { 
            // Same value Rath uses; Ewok uses 10.
            _delayTime = 50;
        }

        public override async Task ResetMonitorConfiguration()
        {
            // The base reset runs to completion before the profile is saved, so a failure there
            // leaves the stored profile unchanged.
            await base.ResetMonitorConfiguration();
            SaveProfileData("Display",
                            "DisplayInfo",
                            AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Jawa));
        }

        public override Task<DisplayDataInfo> GetDisplayConfiguration()
        {
            var config = MonitorStorageHelper.GetProfileValue<DisplayDataInfo>("Display",
                                                      "DisplayInfo",
                                                      GetProfileRootName(_displayProduct));

            // The fallback is always Jawa's defaults, whatever product the model was built for.
            return config == null ? Task.FromResult(AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Jawa)) : Task.FromResult(config);
        }
    }
}

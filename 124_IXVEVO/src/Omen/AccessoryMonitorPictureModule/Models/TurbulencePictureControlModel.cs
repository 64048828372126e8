/*
 * Picture control that writes and reads the enhance level directly on the connected display
 * through VCP code 0xDD, without touching the profile. A read reports the enum's zero value when
 * no display is connected, when the call throws, or when the status is not Success. Reset returns
 * the level to MEDIUM when needed and then applies the default mode.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    // TurbulencePictureControlModel
    //      AccessoryMonitorPictureBaseModel
    public class TurbulencePictureControlModel : AccessoryMonitorPictureBaseModel
    {

        #region Constructor
        public TurbulencePictureControlModel(DisplayProductEnum displayProduct)
            : base(displayProduct)
        {
        }
        #endregion

        public override async Task SetHPEnhanceLevel(HPEnhanceLevel level)
        {
            uint code = 0xDD;
            var lev = (uint)level;
            SetVCPValue(code, lev, null);
            await Task.Delay(CommandDelayTime);
        }

        public override async Task<HPEnhanceLevel> GetHPEnhanceLevel()
        {
            uint code = 0xDD;
            uint currentValue = 0;
            uint maxValue = 0;
            // Starting from a non-success status makes a missing handle or a thrown exception land
            // in the failure branch below.
            NtStatus result = NtStatus.ObjectNameNotFound;
            try
            {
                var handle = GetConnectedDisplay();
                if (handle != null)
                {
                    result = MonitorVCPConfiguration.GetVCPFeature((IntPtr)handle, code, out currentValue, out maxValue);
                    // A fixed 80 ms pause follows the read, independent of CommandDelayTime.
                    await Task.Delay(80);
                }
            }
            catch (Exception ex)
            {
                this.LogError("[Monitor] VCP command exception", nameof(GetHPEnhanceLevel));
                this.LogError(ex.ToString(), nameof(GetHPEnhanceLevel));
            }

            if (result != NtStatus.Success)
            {
                this.LogError(string.Format("[Monitor] VCP command : {0}, Get result : {1}, current = {2}, max = {3}", code, result.ToString(), currentValue, maxValue), nameof(GetHPEnhanceLevel));
                return default(HPEnhanceLevel);
            }

            return (HPEnhanceLevel)currentValue;
        }

        public override async Task ResetDeviceToDefault(HPEnhanceLevel level = HPEnhanceLevel.MEDIUM)
        {
            // Only a level other than MEDIUM triggers the extra write. SetPictureData then runs
            // with its own default level, MEDIUM.
            if (level != HPEnhanceLevel.MEDIUM)
            {
                await SetHPEnhanceLevel(HPEnhanceLevel.MEDIUM);
            }
            await SetPictureData(GetDefaultData());
        }
    }
}

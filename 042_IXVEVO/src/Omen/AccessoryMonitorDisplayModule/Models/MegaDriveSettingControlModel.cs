/*
 * Setting model for MegaDrive that switches several feature flags and replaces how a configuration
 * is applied and reset. Both paths write the four input rename values, then shadow boosting and
 * edge enhancement when SBandEdgeSupport is on, then adaptive sync. The reset uses
 * DefaultSettingData and also saves it to the profile.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class MegaDriveSettingControlModel : AccessoryMonitorSettingControlModel
    {
        public override bool SBandEdgeSupport => true;
        public override bool ASFSDetailVersion => true;
        public override bool RenameInputsSupport => true;
        /// <summary>
        /// MPRT, brightness, contrast and response time are reported as unsupported, and neither
        /// method here writes them.
        /// </summary>
        public override bool MPRTSupport => false;
        public override bool DefaultByPictureModeSupport => true;
        public override bool ProfileSupport => false;
        public override bool BrightnessSupport => false;
        public override bool ContrastSupport => false;
        public override bool ResponseTimeSupport => false;
        public override bool NeedCheckFWUpdateAvailable => true;

        public MegaDriveSettingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {

        }

        public override async Task SetDisplayConfiguration(SettingDataInfo dataInfo, nint? handle = null)
        {
            await SetUSBCVideoRenameInput(dataInfo.USBCVideoType, handle);
            await SetDisplayPortRenameInput(dataInfo.DisplayPortType, handle);
            await SetHDMI1RenameInput(dataInfo.HDMI1Type, handle);
            await SetHDMI2RenameInput(dataInfo.HDMI2Type, handle);
            if (SBandEdgeSupport)
            {
                await SetShadowBoosting(dataInfo.ShadowBoostingStatus, handle);
                await SetEdgeEnhancement(dataInfo.EdgeEnhancementStatus, handle);
                // The pause separates the two writes above from the adaptive sync write. It is
                // skipped along with them when the flag is off.
                await Task.Delay(_delayTime);
            }
            
            await SetAdaptiveSyncStatus(dataInfo.AdaptiveSyncStatus, handle);
        }

        public override async Task ResetMonitorConfiguration()
        {
            // With no default data the reset does nothing: it neither saves nor writes.
            if (DefaultSettingData != null)
            {
                // The profile is saved before any monitor write, so it holds the defaults even if
                // a later write fails.
                SaveProfileData("Settings",
                                "DisplayInfo",
                                DefaultSettingData,
                                true);

                // These calls pass no handle, so each one gets the null default.
                await SetUSBCVideoRenameInput(DefaultSettingData.USBCVideoType);
                await SetDisplayPortRenameInput(DefaultSettingData.DisplayPortType);
                await SetHDMI1RenameInput(DefaultSettingData.HDMI1Type);
                await SetHDMI2RenameInput(DefaultSettingData.HDMI2Type);
                if (SBandEdgeSupport)
                {
                    await SetShadowBoosting(DefaultSettingData.ShadowBoostingStatus);
                    await SetEdgeEnhancement(DefaultSettingData.EdgeEnhancementStatus);
                    await Task.Delay(_delayTime);
                }
                await SetAdaptiveSyncStatus(DefaultSettingData.AdaptiveSyncStatus);
            }
        }
    }
}

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    /// <summary>
    /// Names of the C-Media driver functions; a member's name is passed to the driver as the API
    /// name.
    /// </summary>
    enum CmediaAPIFunctionPoint
    {
        GetDeviceFriendlyName,
        GetDriverVer,
        GetFirmwareVer,
        GetSupportFeature,
        GetMaxVol,
        GetMinVol,
        GetVolStep,
        VolumeControl,
        VolumeScalarControl,
        MuteControl,
        AAVolumeControl,
        AAVolumeScalarControl,
        AAMuteControl,
        VirtualSurroundEffectControl,
        Enable_EQ_GFX,
        Enable_VIRTUALBASS_LFX,
        VIRTUALBASS_Level,
        VIRTUALBASS_CutOffFrequency,
        Enable_ENC_LFX,
        ENC_SELFCALIB,
        Enable_Channel_COPY_LFX
    }
}

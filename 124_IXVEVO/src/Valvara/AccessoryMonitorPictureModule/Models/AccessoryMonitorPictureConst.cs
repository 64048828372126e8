/*
 * Holds the shared constants of the picture module. These are WPF pack-style resource paths for
 * the preview image of each picture mode, and format strings for VCP logging. They also include
 * delay values in milliseconds and fixed string keys. Everything is a compile-time const, so
 * changing a value requires rebuilding every assembly that references it.
 */
using System;
namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public class AccessoryMonitorPictureConst
    {
        #region Images
        /// <summary>
        /// Paths are relative pack URIs of the form "/Assembly;component/path", and they resolve
        /// only while this assembly is loaded.
        /// </summary>
        public const string PreviewImageStandard = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png";
        public const string PreviewImageGaming = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png";
        public const string PreviewImageMovie = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_movie mode@3x.png";
        public const string PreviewImageVivid = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_vivid mode@3x.png";
        /// <summary>
        /// Native mode reuses the standard-mode image rather than having its own file.
        /// </summary>
        public const string PreviewImageNative = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png";
        public const string PreviewImageWarm = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_warm mode@3x.png";
        public const string PreviewImageCool = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_cool mode@3x.png";
        public const string PreviewImageLowBlueLight = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_low blue light mode@3x.png";
        public const string PreviewImageHpEnhanceLow = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png";
        public const string PreviewImageHpEnhanceMedium = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-med mode@3x.png";
        public const string PreviewImageHpEnhanceHigh = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-high mode@3x.png";
        public const string PreviewImageECO = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_eco mode.png";
		public const string PreviewImageMegaDriveFPS = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_fpsmode.png";
        public const string PreviewImageMegaDriveRPG = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_rpgmode.png";
        public const string PreviewImageMegaDriveRTS = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_rtsmode.png";
        public const string PreviewImageMegaDriveNative = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_nativemode.png";
        public const string PreviewImageMegaDriveGameRemaster = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_gameremastermode.png";
        public const string PreviewImageBasicOcean = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png";
        #endregion

        #region Logs
        public const string ExceptionMessage = "[Monitor] VCP command exception";
        /// <summary>
        /// Placeholder {0} takes the VCP code and {1} takes the set status.
        /// </summary>
        public const string VCPSetMessage = "[Monitor] VCP command : {0}, Set result : {1}";
        /// <summary>
        /// Arguments are passed in the order code, status, current value, max value, as
        /// GetCurrentData and EwokPictureControlModel.GetDefaultData do.
        /// </summary>
        public const string VCPGetMessage = "[Monitor] VCP command : {0}, Get result : {1}, current = {2}, max = {3}";
        public const string DeviceDoNotAvailable = "[Monitor] Display do not connected but still want to r/w information from it";
        #endregion

        #region Stage
        /// <summary>
        /// Equals the default CommandDelayTime of 80 ms in AccessoryMonitorPictureBaseModel.
        /// </summary>
        public const int DelayTime = 80;
        public const int JawaDelayTime = 350;
        #endregion
        #region String Const
        /// <summary>
        /// Fixed string keys kept here so that every user spells them the same way.
        /// </summary>
        public const string BrightnessStr = "Brightness";

        public const string GainRStr = "GainR";

        public const string GainGStr = "GainG";

        public const string GainBStr = "GainB";

        #endregion
    }
}

/*
 * Holds WPF pack URIs for the device icons in this assembly's Assets folder, as compile-time
 * constants. The "/assembly;component/path" form loads a resource built into the named assembly,
 * so renaming the assembly or moving an image breaks the path.
 */
namespace IXVEVO.Omen.FirmwareUpdateModule
{
    internal class FwConstants
    {
        /// <summary>
        /// Only the folder. The constants below write out their full paths instead of building on
        /// this one, so changing it does not move them.
        /// </summary>
        public const string FwUpdateIconPath = "/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/";
        /// <summary>
        /// Constant names and file names don't always match (mouse uses icon_mccree.png, speaker
        /// uses icon_viper.png), so search by file name when swapping an image.
        /// </summary>
        public const string FwUpdateMouseActive = @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_mccree.png";
        public const string FwUpdateHeadsetImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_headset.png";
        public const string FwUpdateSpeakerImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_viper.png";
        public const string FwUpdateMousePadImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_mousepad.png";
        public const string FwUpdateAcceleratorImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_accelerator.png";
        public const string FwUpdateDisplayImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_display.png";
        public const string FwUpdateKeyboardImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_keyboard.png";
        public const string FwUpdateUsbDongleImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_usb.png";
        public const string FwUpdateDesktopImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_desktop.png";
        public const string FwUpdateLabtopImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_laptop.png";   
        public const string FwUpdateGeforcertxImageActive =
            @"/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_geforcertx.png";    
    }
}

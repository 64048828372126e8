/*
 * Input names: preset names at 0 to 5, port names at 251 to 254 counting up from 256 - 5, Default
 * at 255, and custom and alternate-mode codes from 256 to 264.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum RenameInputTypes
    {
        DeskTop1 = 0,
        DeskTop2,
        Laptop,
        Windows,
        Linux,
        macOS,
        HDMI2 = 256 - 5,
        HDMI1,
        DisplayPort,
        USB_C1_Video,
        Default = 255,
        /// <summary>
        /// Rename1 to Rename5 share the values 1 to 5 with DeskTop2 through macOS, so ToString on
        /// those numbers may return either name.
        /// </summary>
        Rename1 = 1,
        Rename2 = 2,
        Rename3 = 3,
        Rename4 = 4,
        Rename5 = 5,
        IsCustom_HDMI1_2 = 256,
        IsCustom_DisplayPort1,
        IsCustom_DisplayPort2,
        IsCustom_USB_Type_C,
        DisplayPortAlternateMode = 260,
        HDMI1AlternateMode = 261,
        HDMI2AlternateMode = 262,
        None = 263,
        USBCAlternateMode = 264,
    }
}

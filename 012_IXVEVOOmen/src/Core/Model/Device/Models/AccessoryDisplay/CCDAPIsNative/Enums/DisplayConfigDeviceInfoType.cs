using System;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums
{
    /// <summary>
    /// The device information type to be retrieved by the DisplayConfigGetDeviceInfo function.
    /// </summary>
    [Flags]
    public enum DisplayConfigDeviceInfoType : uint
    {
        /// <summary>
        /// To get source name (DISPLAYCONFIG_SOURCE_DEVICE_NAME). Setting to retrieve is DISPLAYCONFIG_SOURCE_DEVICE_NAME structure.
        /// </summary>
        GetSourceName = 1,

        /// <summary>
        /// To get target name (DISPLAYCONFIG_TARGET_DEVICE_NAME). Setting to retrieve is DISPLAYCONFIG_TARGET_DEVICE_NAME structure.
        /// </summary>
        GetTargetName = 2,

        /// <summary>
        /// To get target preferred mode (DISPLAYCONFIG_TARGET_PREFERRED_MODE).
        /// </summary>
        GetTargetPreferredMode = 3,

        /// <summary>
        /// To get adapter name (DISPLAYCONFIG_ADAPTER_NAME).
        /// </summary>
        GetAdapterName = 4,

        /// <summary>
        /// To set whether the provided mode is persistent (DISPLAYCONFIG_SET_TARGET_PERSISTENCE).
        /// </summary>
        SetTargetPersistence = 5,

        /// <summary>
        /// To get target base type (DISPLAYCONFIG_GET_TARGET_BASE_TYPE).
        /// </summary>
        GetTargetBaseType = 6,

        /// <summary>
        /// To get support of virtual resolution (DISPLAYCONFIG_GET_SUPPORT_VIRTUAL_RESOLUTION). Get either support of virtual resolution or virtual refresh rate (DISPLAYCONFIG_PROPERTY_VIRTUALMODEWSTATE).
        /// </summary>
        GetSupportVirtualResolution = 7,

        /// <summary>
        /// To set support of virtual resolution (DISPLAYCONFIG_SET_SUPPORT_VIRTUAL_RESOLUTION). Set either support of virtual resolution or virtual refresh rate (DISPLAYCONFIG_PROPERTY_VIRTUALMODEWSTATE).
        /// </summary>
        SetSupportVirtualResolution = 8,

        /// <summary>
        /// To get advanced color information (DISPLAYCONFIG_GET_ADVANCED_COLOR_INFO).
        /// </summary>
        GetAdvancedColorInfo = 9,

        /// <summary>
        /// To enable/disable advanced color information (DISPLAYCONFIG_SET_ADVANCED_COLOR_STATE).
        /// </summary>
        SetAdvancedColorState = 10,

        /// <summary>
        /// To get SDR white level (DISPLAYCONFIG_SDR_WHITE_LEVEL).
        /// </summary>
        GetSdrWhiteLevel = 11,

        /// <summary>
        /// Widens the enumeration to 32 bits like its native counterpart; it is not a request type.
        /// The other values must keep their native numbering because they are passed through
        /// unchanged.
        /// </summary>
        ForceUINT32 = 0xFFFFFFFF
    }
}

/*
 * Property codes for Windows SetupAPI registry-property queries, backed by uint to match the API's
 * unsigned property argument. Values are explicit and run from 0 to 36 without gaps, with codes 3,
 * 5 and 6 named as unused. A number outside that range can still be cast to the enum but has no
 * name.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK
{
    public enum SetupDiGetDeviceRegistryPropertyEnum : uint
    {
        SPDRP_DEVICEDESC = 0,
        /// <summary>
        /// Code 1 selects the hardware ID property, which is returned as a list of strings.
        /// </summary>
        SPDRP_HARDWAREID = 1,
        SPDRP_COMPATIBLEIDS = 2,
        SPDRP_UNUSED0 = 3,
        SPDRP_SERVICE = 4,
        SPDRP_UNUSED1 = 5,
        SPDRP_UNUSED2 = 6,
        SPDRP_CLASS = 7,
        SPDRP_CLASSGUID = 8,
        SPDRP_DRIVER = 9,
        SPDRP_CONFIGFLAGS = 10,
        SPDRP_MFG = 11,
        SPDRP_FRIENDLYNAME = 12,
        SPDRP_LOCATION_INFORMATION = 13,
        SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = 14,
        SPDRP_CAPABILITIES = 15,
        SPDRP_UI_NUMBER = 16,
        SPDRP_UPPERFILTERS = 17,
        SPDRP_LOWERFILTERS = 18,
        SPDRP_BUSTYPEGUID = 19,
        SPDRP_LEGACYBUSTYPE = 20,
        SPDRP_BUSNUMBER = 21,
        SPDRP_ENUMERATOR_NAME = 22,
        SPDRP_SECURITY = 23,
        SPDRP_SECURITY_SDS = 24,
        SPDRP_DEVTYPE = 25,
        SPDRP_EXCLUSIVE = 26,
        SPDRP_CHARACTERISTICS = 27,
        SPDRP_ADDRESS = 28,
        SPDRP_UI_NUMBER_DESC_FORMAT = 29,
        SPDRP_DEVICE_POWER_DATA = 30,
        SPDRP_REMOVAL_POLICY = 31,
        SPDRP_REMOVAL_POLICY_HW_DEFAULT = 32,
        SPDRP_REMOVAL_POLICY_OVERRIDE = 33,
        SPDRP_INSTALL_STATE = 34,
        SPDRP_LOCATION_PATHS = 35,
        /// <summary>
        /// 36 is the highest named code; the trailing comma after it is allowed in C#.
        /// </summary>
        SPDRP_BASE_CONTAINERID = 36,
    }
}

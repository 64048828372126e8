/*
 * Decides whether the keyboard's zone lighting can be controlled and loads its default lighting
 * data. IsSupported is worked out once and kept in _isSupported. For a fixed list of device types
 * it asks the BIOS through a WMI lighting command, and that answer is also kept in
 * Application.Current.Properties. For every other device the answer comes from
 * StarmadeKeyboardHelper.KeyboardLightingType. Get4ZoneDefaultData reads a JSON default chosen by
 * DeviceModel.IsNvStudio and cuts the static colors down to one white brush on one-zone keyboards.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using static IXVEVO.Omen.Core.Model.Device.Models.DeviceModel;
using DeviceType = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums.DeviceType;
using WMIBIOSCommandHelper = IXVEVO.Omen.Core.Common.OmenHsaClient;
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// 4 zone lighting helper
    /// </summary>
    public class FourZoneHelper
    {
        private const int WMI_CMD_LED_LIGHTING_CONTROL = 131081;
        private const int WMI_CMD_TYPE_GET_PLATFORM_INFO = 1;
        private const int WMI_DATA_SIZE = 128;

        private const string JSON_RETURN_DATA = "returnData";

        /// <summary>
        /// Null means not yet worked out; the getter fills it on first read, and nothing shown here
        /// clears it again.
        /// </summary>
        private static bool? _isSupported;
        /// <summary>
        /// Gets a value indicating whether this instance is supported.
        /// </summary>
        public static bool IsSupported
        {
            get
            {
                if (_isSupported == null)
                {
                    var device = DeviceModel.Instance.GetDevice();
                    // Only these device types ask the BIOS. The answer depends on the WMI query
                    // rather than on the device type alone.
                    if (device == DeviceType.Pirates11
                        || device == DeviceType.Pirates2Supreme
                        || device == DeviceType.Pirates2
                        || device == DeviceType.Pirates2Supreme_SLK
                        || device == DeviceType.Pirates2_L02
                        || device == DeviceType.KatmaiIT

                        || device == DeviceType.QE20
                        || device == DeviceType.QE30)
                    {
                        _isSupported=IsLightingSupported();
                    }
                    else
                    {
                        // Other devices count as supported for one-zone layouts as well as
                        // four-zone ones, with or without a numpad.
                        _isSupported = StarmadeKeyboardHelper.KeyboardLightingType == NbKeyboardLightingType.FourZoneWithNumpad ||
                                    StarmadeKeyboardHelper.KeyboardLightingType == NbKeyboardLightingType.FourZoneWithoutNumpad ||
                                    StarmadeKeyboardHelper.KeyboardLightingType == NbKeyboardLightingType.OneZoneWithNumpad ||
                                    StarmadeKeyboardHelper.KeyboardLightingType == NbKeyboardLightingType.OneZoneWithoutNumpad;
                    }
                }

                // Both branches above assign a value, so the cast cannot meet null here.
                return (bool)_isSupported;
            }
        }

        private static byte BiosWmiCmd_IsLightingSupported()
        {
            int command = WMI_CMD_LED_LIGHTING_CONTROL;
            int commandType = WMI_CMD_TYPE_GET_PLATFORM_INFO;
            int dataSize = WMI_DATA_SIZE;
            int dataIn = 0;
            byte[] dataVector = null;

            byte result = (byte)0;

            try
            {
                // This application-wide entry is shared with the async variant, so whichever runs
                // first stores the BIOS answer and the other reads it back without issuing the WMI
                // command.
                if (Application.Current.Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported] == null)
                {
                    JObject jObject = WMIBIOSCommandHelper.ExecuteBiosWmiCommand(command, commandType, dataIn, dataVector, dataSize);
                    var fourZonesData = jObject[JSON_RETURN_DATA].ToObject<byte[]>();
                    // Only bit 0 of the first returned byte is kept. For example, 0x03 gives 1 and
                    // 0x02 gives 0.
                    result = (byte)(fourZonesData[0] & (byte)1);

                    Application.Current.Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported] = result;
                }
                else
                {
                    // Properties holds values as object, so the stored byte is converted back
                    // rather than cast.
                    result = Convert.ToByte(Application.Current.Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported]);
                }

                OMENEventSource.Log.Info($"BiosWmiCmd_IsLightingSupported(): isSupported = {result}");
            }
            catch (Exception e)
            {
                // Any failure here leaves result at 0 and stores nothing in Properties. Such
                // failures include a thrown WMI call, a missing returnData key or an empty byte
                // array. The next call therefore tries the BIOS again.
                OMENEventSource.Log.Error($"BiosWmiCmd_IsLightingSupported(): {e.Message}");
                string _errorIdentifier = "RpcCallEvent";
                string _additionalInformation = $"BiosWmiCmd_IsLightingSupported(): {e.Message}";
                VSAppCenterLogger.Instance?.SendEvent(_errorIdentifier, _additionalInformation);
            }

            return result;
        }

        /// <summary>
        /// Works the same way as the synchronous version above and shares its Properties entry, but
        /// awaits the WMI call instead of blocking on it.
        /// </summary>
        private static async Task<byte> BiosWmiCmd_IsLightingSupportedAsync()
        {
            int command = WMI_CMD_LED_LIGHTING_CONTROL;
            int commandType = WMI_CMD_TYPE_GET_PLATFORM_INFO;
            int dataSize = WMI_DATA_SIZE;
            int dataIn = 0;
            byte[] dataVector = null;

            byte result = (byte)0;

            try
            {
                if (Application.Current.Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported] == null)
                {
                    JObject jObject = await WMIBIOSCommandHelper.ExecuteBiosWmiCommandAsync(command, commandType, dataIn, dataVector, dataSize);
                    var fourZonesData = jObject[JSON_RETURN_DATA].ToObject<byte[]>();
                    result = (byte)(fourZonesData[0] & (byte)1);

                    Application.Current.Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported] = result;
                }
                else
                {
                    result = Convert.ToByte(Application.Current.Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported]);
                }

                OMENEventSource.Log.Info($"BiosWmiCmd_IsLightingSupportedAsync(): isSupported = {result}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"BiosWmiCmd_IsLightingSupportedAsync(): {e.Message}");
                string _errorIdentifier = "RpcCallEvent";
                string _additionalInformation = $"BiosWmiCmd_IsLightingSupportedAsync(): {e.Message}";
                VSAppCenterLogger.Instance?.SendEvent(_errorIdentifier, _additionalInformation);
            }

            return result;
        }

        /// <summary>
        /// Determines whether lighting is supported.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is supported; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsLightingSupported()
        {
            var result = BiosWmiCmd_IsLightingSupported();
            // Any nonzero value counts as supported. A fresh BIOS answer is masked to 0 or 1, but
            // a value read back from Properties is not masked again.
            if (result != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the 4zone default data.
        /// </summary>
        /// <returns>FourZoneDefaultData.</returns>
        public static FourZoneDefaultData Get4ZoneDefaultData()
        {
            // The name of an embedded JSON resource picks the defaults, with a separate file when
            // DeviceModel.IsNvStudio is true.
            var v = Utility.GetCommonDataStructure<FourZoneDefaultData>(DeviceModel.IsNvStudio ? "IXVEVO.Omen.Core.Model.DataStructure.JSON.FourZoneDefaultSettingNvStudio.json" : "IXVEVO.Omen.Core.Model.DataStructure.JSON.FourZoneDefaultSetting.json");
            NbKeyboardLightingType keyboardLightingType = StarmadeKeyboardHelper.KeyboardLightingType;
            if (keyboardLightingType == NbKeyboardLightingType.OneZoneWithNumpad || keyboardLightingType == NbKeyboardLightingType.OneZoneWithoutNumpad)
            {
                // A one-zone keyboard has a single lighting zone, so the static color array is
                // replaced by one white brush. The other fields keep their JSON values.
                v.StaticModeColorInfo = new SolidColorBrush[1] { Brushes.White};
            }
            return v;
        }
    }
}

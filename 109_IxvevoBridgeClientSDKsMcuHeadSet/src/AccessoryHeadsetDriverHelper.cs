using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CallBacks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.VendorHelpers;
using System;
using System.Globalization;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK
{
    /// <summary>
    /// This class implements driver layer API
    /// </summary>
    public class AccessoryHeadsetDriverHelper
    {
        /// <summary>
        /// Decimal results come back from the driver as text. Parsing them with a fixed en-US
        /// culture means "1.5" reads as one and a half whatever the user's regional settings are.
        /// Under a culture that uses a comma as the decimal separator, the current culture would
        /// misread or reject it.
        /// </summary>
        private static CultureInfo MathCultureInfo = new CultureInfo("en-US");

        /// <summary>
        /// Maps each headset model to the vendor helper that drives it. Vogue_900, Adria_600 and
        /// SpyroSimply_660 go to CmediaSDKHelper, and the OMEN_CLI, OMEN_CLI_BT, OMEN_BLAST and
        /// OMEN_Blaze models go to SRCAPOHelper. Any other value returns null, so a new model must
        /// be added here before the generic entry points can reach it.
        /// </summary>
        private static IVendorHelper GetDriverVendorHelper(OMENHeadsets _headset)
        {
            switch (_headset)
            {
                case OMENHeadsets.Vogue_900:
                case OMENHeadsets.Adria_600:
                case OMENHeadsets.SpyroSimply_660:
                    return CmediaSDKHelper.Instance;
                case OMENHeadsets.OMEN_CLI:
                case OMENHeadsets.OMEN_CLI_BT:
                case OMENHeadsets.OMEN_BLAST:
                case OMENHeadsets.OMEN_Blaze:
                    return SRCAPOHelper.Instance;
                default:
                    return null;
            }
        }

        /// <summary>
        /// This API used to initialize SDK.
        /// </summary>
        /// <returns>return result codes – definition mentioned in Enums.ResultCodes.cs</returns>
        public static ResultCodes InitializeDriver(OMENHeadsets headset)
        {
            // The vendor helper's integer result is cast straight to ResultCodes, so the vendor
            // SDK and ResultCodes have to agree on numbering for the code to mean anything to the
            // caller.
            return (ResultCodes)GetDriverVendorHelper(headset).InitializeSDK(headset);
        }

        /// <summary>
        /// This API used to initialize SDK with a guid.
        /// </summary>
        /// <returns>return result codes – definition mentioned in Enums.ResultCodes.cs</returns>
        public static ResultCodes InitializeDriverWithGuid(OMENHeadsets headset, Guid guid)
        {
            // Works like InitializeDriver but passes the caller's guid through to the vendor
            // helper unchanged. The result is cast to ResultCodes in the same way.
            return (ResultCodes)GetDriverVendorHelper(headset).InitializeSDKWithGuid(headset, guid);
        }

        /// <summary>
        /// This API used to uninitialize SDK.
        /// </summary>
        /// <returns>
        /// return result codes – definition mentioned in Enums.ResultCodes.cs
        /// </returns>
        public static ResultCodes UnInitializeDriver(OMENHeadsets headset)
        {
            // Any cleanup happens inside the vendor helper; this method only forwards the call and
            // casts the result.
            return (ResultCodes)GetDriverVendorHelper(headset).UnInitializeSDK(headset);
        }

        /// <summary>
        /// This API used to get driver information, it will return which driver onboard the Hardware.
        /// </summary>
        /// <param name="driverInfo">This parameter will return driver name string</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodes</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetHeadSetDriverInfomation(OMENHeadsets headset, out string driverInfo)
        {
            // The vendor helper is resolved from the headset, so this works for both vendor
            // families, not only the models accepted by the range checks below.
            IVendorHelper vendorHelper = GetDriverVendorHelper(headset);
            // driverInfo is set to empty before the call, so a caller always gets a non-null
            // string, even on the failure path.
            driverInfo = string.Empty;
            ReturnValueStructure driverInfoStructure = vendorHelper.GetDriverInfo(headset);
            // Any nonzero vendor return code is collapsed into Driver_Error_General, so the
            // specific driver HRESULT is not passed on to the caller.
            if (driverInfoStructure.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }
            else
            {
                driverInfo = driverInfoStructure.ReturnMessage;
                return ResultCodes.Driver_Success;
            }
        }

        /// <summary>
        /// This API used to get if need to feature is support.
        /// </summary>
        /// <param name="headSetFeature">Feature of curve control</param>
        /// <returns>Returns result codes – definition mentioned in Enums ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetHeadSetSpeakerFeatureIsSupport(OMENHeadsets headset, SpeakerFeatures headSetFeature)
        {
            // This range check relies on the declaration order of OMENHeadsets. Every model
            // declared after SpyroSimply_660 is rejected without touching the driver, so only
            // models ordered at or before it reach CmediaSDKHelper. Reordering the enum, or adding
            // a C-Media model after SpyroSimply_660, changes which headsets are accepted.
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Support is reported only through the return code. Driver_Success means the feature
            // is supported, and any nonzero vendor code becomes Driver_Error_General, so "not
            // supported" and "driver failed" look the same to the caller.
            if (CmediaSDKHelper.Instance.GetSpeakerFeatureIsSupport(headset, headSetFeature).ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get if need to feature is support.
        /// </summary>
        /// <param name="headSetFeature">Feature of curve control</param>
        /// <returns>Returns result codes – definition mentioned in Enums ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetHeadSetMicrophoneFeatureIsSupport(OMENHeadsets headset, MicrophoneFeatures headSetFeature)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Support is reported the same way as for speaker features: success means supported,
            // and any vendor failure becomes Driver_Error_General.
            if (CmediaSDKHelper.Instance.GetMicrophoneFeatureIsSupport(headset, headSetFeature).ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get speaker max volume.
        /// </summary>
        /// <param name="maxValue">This parameter will return max value of volumn</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSpeakerMaxVolume(OMENHeadsets headset, out double maxValue)
        {
            // The out value is zeroed before the range check, so every early return leaves it at
            // 0.
            maxValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Render selects the speaker side. The same call with Capture returns the microphone
            // range.
            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeControlFeatures(headset, OMENDataFlow.Render, VolumeControlFeatures.MaxValue);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // If ReturnValue is not a number, double.Parse throws FormatException instead of
            // returning a result code, and the exception reaches the caller.
            maxValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get speaker min volume.
        /// </summary>
        /// <param name="minValue">This parameter will return min value of volumn</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSpeakerMinVolume(OMENHeadsets headset, out double minValue)
        {
            // Zeroed first so that the NotSupport and error returns leave a defined value.
            minValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeControlFeatures(headset, OMENDataFlow.Render, VolumeControlFeatures.MinValue);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // Parsed with en-US, so a driver string such as "-96.5" becomes -96.5 under any user
            // locale.
            minValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get speaker step value
        /// </summary>
        /// <param name="stepValue">This parameter returns speaker step value</param>
        /// <returns>Returns result codes – definition mentioned in ResultCodes.cs</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSpeakerStepValue(OMENHeadsets headset, out double stepValue)
        {
            // Zeroed first so that every failure return leaves 0.
            stepValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeControlFeatures(headset, OMENDataFlow.Render, VolumeControlFeatures.StepValue);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // Together with the min and max values, the step tells a caller how many positions the
            // control has. For example, a range of 0 to 100 with a step of 2 gives 51 positions.
            stepValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get microphone max volume.
        /// </summary>
        /// <param name="maxValue">This parameter will return max value of volumn</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetMicrophoneMaxVolume(OMENHeadsets headset, out double maxValue)
        {
            maxValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Capture selects the microphone side of the same volume range query.
            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeControlFeatures(headset, OMENDataFlow.Capture, VolumeControlFeatures.MaxValue);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            maxValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get microphone min volume.
        /// </summary>
        /// <param name="minValue">This parameter will return min value of volumn</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetMicrophoneMinVolume(OMENHeadsets headset, out double minValue)
        {
            minValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeControlFeatures(headset, OMENDataFlow.Capture, VolumeControlFeatures.MinValue);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            minValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get microphone step value
        /// </summary>
        /// <param name="stepValue">This parameter returns microphone step value</param>
        /// <returns>Returns result codes – definition mentioned in ResultCodes.cs</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetMicrophoneStepValue(OMENHeadsets headset, out double stepValue)
        {
            stepValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Capture selects the microphone step value.
            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeControlFeatures(headset, OMENDataFlow.Capture, VolumeControlFeatures.StepValue);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            stepValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This method used to get speaker is muted
        /// </summary>
        /// <param name="isMuted">This parameter returns speaker is muted or not</param>
        /// <returns>Returns result codes – definition mentioned in ResultCodes.cs</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSpeakerIsMuted(OMENHeadsets headset, out bool isMuted)
        {
            // Defaults to not muted, so failure returns never report muted.
            isMuted = false;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.GetMuteControl(headset, OMENDataFlow.Render);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // The driver returns mute state as an integer string. Convert.ToBoolean treats 0 as
            // false and any nonzero value as true, so "2" also reads as muted. A non-numeric
            // string throws FormatException.
            isMuted = Convert.ToBoolean(int.Parse(result.ReturnValue, MathCultureInfo));
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This method used to get microphone is muted
        /// </summary>
        /// <param name="isMuted">This parameter returns microphone is muted or not</param>
        /// <returns>Returns result codes – definition mentioned in ResultCodes.cs</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetMicrophoneIsMuted(OMENHeadsets headset, out bool isMuted)
        {
            isMuted = false;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.GetMuteControl(headset, OMENDataFlow.Capture);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            isMuted = Convert.ToBoolean(int.Parse(result.ReturnValue, MathCultureInfo));
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This method used to get sidetone is muted
        /// </summary>
        /// <param name="isMuted">This parameter returns sidetone is muted or not</param>
        /// <returns>Returns result codes – definition mentioned in ResultCodes.cs</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSideToneIsMuted(OMENHeadsets headset, out bool isMuted)
        {
            isMuted = false;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Sidetone mute is queried with the Render flow even though sidetone comes from the
            // microphone. The setter uses the same flow.
            ReturnValueStructure result = CmediaSDKHelper.Instance.GetSideToneMuteControl(headset, OMENDataFlow.Render);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // The same integer-to-bool rule applies here: 0 is unmuted and any nonzero value is
            // muted.
            isMuted = Convert.ToBoolean(int.Parse(result.ReturnValue, MathCultureInfo));
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get speaker volumn value.
        /// </summary>
        /// <param name="speakerChannel">This parameter used to set speaker level(0-100)</param>
        /// <param name="speakerValue">This parameter will return speaker's percentage value</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSpeakerVolumeValue(OMENHeadsets headset, VolumeChannel speakerChannel, out double speakerValue)
        {
            speakerValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // The channel selects which speaker channel is read. The reply is text, parsed below
            // with the fixed culture.
            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeCurrentValue(headset, OMENDataFlow.Render, speakerChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // The reply is parsed as a double, so fractional levels such as "37.5" are kept rather
            // than rounded.
            speakerValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get microphone volumn value.
        /// </summary>
        /// <param name="microphoneChannel">This parameter used to set microphone channel level(0-100)</param>
        /// <param name="microphoneValue">This parameter will return microphone's percentage value</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetMicrophoneVolumeValue(OMENHeadsets headset, VolumeChannel microphoneChannel, out double microphoneValue)
        {
            microphoneValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Capture reads the microphone level for the given channel.
            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeCurrentValue(headset, OMENDataFlow.Capture, microphoneChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            microphoneValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get speaker volumn value in db level
        /// </summary>
        /// <param name="speakerChannel">This parameter is channel levels (0-100)</param>
        /// <param name="dbValue">This parameter will return db value</param>
        /// <returns>Returns result codes – definition mentioned in Enums ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSpeakerVolumeValueInDB(OMENHeadsets headset, VolumeChannel speakerChannel, out double dbValue)
        {
            dbValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Reads the same channel in decibels instead of the level scale, so the number is
            // usually negative or zero rather than within 0 to 100.
            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeCurrentValueInDB(headset, OMENDataFlow.Render, speakerChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            dbValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get microphone volumn value in db level
        /// </summary>
        /// <param name="microphoneChannel">This parameter is channel level of microphone (0-100) </param>
        /// <param name="dbValue">This parameter will return db value</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetMicrophoneVolumeValueInDB(OMENHeadsets headset, VolumeChannel microphoneChannel, out double dbValue)
        {
            dbValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.GetVolumeCurrentValueInDB(headset, OMENDataFlow.Capture, microphoneChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            dbValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API will used to set speaker is muted.
        /// </summary>
        /// <param name="isMuted">This parameter determines set is muted true or false</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetSpeakerIsMuted(OMENHeadsets headset, bool isMuted)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // isMuted is passed to the driver as is. Success here only means the driver accepted
            // the call.
            ReturnValueStructure result = CmediaSDKHelper.Instance.SetMuteControl(headset, OMENDataFlow.Render, isMuted);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API will used to set microphone is muted.
        /// </summary>
        /// <param name="isMuted">This parameter determines set is muted true or false</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetMicrophoneIsMuted(OMENHeadsets headset, bool isMuted)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.SetMuteControl(headset, OMENDataFlow.Capture, isMuted);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API will used to set sidetone is muted.
        /// </summary>
        /// <param name="isMuted">This parameter determines set is muted true or false</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetSideToneIsMuted(OMENHeadsets headset, bool isMuted)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Render is used to match the sidetone getter. A caller reading back after a set gets
            // the state for the same flow.
            ReturnValueStructure result = CmediaSDKHelper.Instance.SetSideToneMuteControl(headset, OMENDataFlow.Render, isMuted);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to set speaker volumn value.
        /// </summary>
        /// <param name="speakerChannel">This parameter used to set speaker channel level(0-100)</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetSpeakerVolumeValue(OMENHeadsets headset, VolumeChannel speakerChannel)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Only the channel is passed, so the target level has to travel inside the
            // VolumeChannel value the caller builds.
            ReturnValueStructure result = CmediaSDKHelper.Instance.SetVolumeCurrentValue(headset, OMENDataFlow.Render, speakerChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to set microphone volumn value.
        /// </summary>
        /// <param name="microphoneChannel">This parameter used to set microphone channel level(0-100) </param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetMicrophoneVolumeValue(OMENHeadsets headset, VolumeChannel microphoneChannel)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.SetVolumeCurrentValue(headset, OMENDataFlow.Capture, microphoneChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to set speaker volumn value in db level
        /// </summary>
        /// <param name="speakerChannel">This parameter is channel levels (0-100)</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetSpeakerVolumeValueInDB(OMENHeadsets headset, VolumeChannel speakerChannel)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Like the plain setter, except the driver receives the channel value as decibels.
            ReturnValueStructure result = CmediaSDKHelper.Instance.SetVolumeCurrentValueInDB(headset, OMENDataFlow.Render, speakerChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to set microphone volumn value in db level
        /// </summary>
        /// <param name="microphoneChannel">This parameter is channel level of microphone (0-100) </param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetMicrophoneVolumeValueInDB(OMENHeadsets headset, VolumeChannel microphoneChannel)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.SetVolumeCurrentValueInDB(headset, OMENDataFlow.Capture, microphoneChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get sidetone volumn value.
        /// </summary>
        /// <param name="sideToneChannel">This parameter used to get sidetone level(0-100)</param>
        /// <param name="dbValue">This parameter will return Sidetone's percentage value</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSideToneVolumeValue(OMENHeadsets headset, VolumeChannel sideToneChannel, out double dbValue)
        {
            // The out value is named dbValue but holds the sidetone level from
            // GetSideToneCurrentValue, not decibels. The decibel reading comes from
            // GetSideToneVolumeValueInDB.
            dbValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Sidetone level is read on the Render flow, consistent with the other sidetone calls.
            ReturnValueStructure result = CmediaSDKHelper.Instance.GetSideToneCurrentValue(headset, OMENDataFlow.Render, sideToneChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            dbValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to set sidetone volumn value.
        /// </summary>
        /// <param name="sideToneChannel">This parameter used to set sidetone level(0-100)</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetSideToneVolumeValue(OMENHeadsets headset, VolumeChannel sideToneChannel)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.SetSideToneCurrentValue(headset, OMENDataFlow.Render, sideToneChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get sidetone volumn value in db level
        /// </summary>
        /// <param name="sideToneChannel">This parameter is channel levels (0-100)</param>
        /// <param name="dbValue">This parameter will return db value</param>
        /// <returns>Returns result codes – definition mentioned in Enums ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSideToneVolumeValueInDB(OMENHeadsets headset, VolumeChannel sideToneChannel, out double dbValue)
        {
            dbValue = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // Sidetone in decibels, on the same Render flow as the level getter.
            ReturnValueStructure result = CmediaSDKHelper.Instance.GetSideToneCurrentValueInDB(headset, OMENDataFlow.Render, sideToneChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            dbValue = double.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to set sidetone volumn value in db level
        /// </summary>
        /// <param name="sideToneChannel">This parameter is channel level of sidetone (0-100) </param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetSideToneVolumeValueInDB(OMENHeadsets headset, VolumeChannel sideToneChannel)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.SetSideToneCurrentValueInDB(headset, OMENDataFlow.Render, sideToneChannel);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API will used to set enable or disable microphone feature
        /// </summary>
        /// <param name="featureName">Feature need to be condifgured</param>
        /// <param name="enable">This parameter determines feature enable or disabled</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetMicrophoneFeatureEnable(OMENHeadsets headset, MicrophoneFeatures featureName, bool enable)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // enable is forwarded unchanged. The method reports only whether the driver accepted
            // it.
            ReturnValueStructure result = CmediaSDKHelper.Instance.SetMicrophoneFeatureEnable(headset, featureName, enable);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API will used to get enable or disable microphone feature
        /// </summary>
        /// <param name="enable">This parameter determines feature enable or disabled</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetMicrophoneFeatureEnable(OMENHeadsets headset, MicrophoneFeatures featureName, out bool enable)
        {
            enable = false;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.GetMicrophoneFeatureEnable(headset, featureName);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // Only the exact string "1" counts as enabled. Any other reply, such as "2", "true" or
            // " 1", reads as disabled. This is stricter than the mute getters, which accept any
            // nonzero integer.
            enable = result.ReturnValue.Equals("1");
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API will used to set speaker feature
        /// </summary>
        /// <param name="featureName">Feature need to be condifgured</param>
        /// <returns>Returns result codes – definition mentioned in Enums ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetSpeakerFeatureEnable(OMENHeadsets headset, SpeakerFeatures featureName, bool enable)
        {
            // There is no range check here. Dispatch goes through GetDriverVendorHelper, so SRCAPO
            // headsets are handled too, not just the C-Media models.
            ReturnValueStructure result = GetDriverVendorHelper(headset).SetSpeakerFeatureEnable(headset, featureName, enable);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get if need to feature need to be enable or disable.
        /// </summary>
        /// <param name="featureName">Feature of curve control</param>
        /// <param name="enable">This parameter determines feature enabled or disabled</param>
        /// <returns>Returns result codes – definition mentioned in ResultCodes</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSpeakerFeatureEnable(OMENHeadsets headset, SpeakerFeatures featureName, out bool enable)
        {
            // Resolved per headset so that both vendor families answer this query.
            IVendorHelper vendorHelper = GetDriverVendorHelper(headset);
            enable = false;
            ReturnValueStructure result = vendorHelper.GetSpeakerFeatureEnable(headset, featureName);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // As with microphone features, only an exact "1" counts as enabled.
            enable = result.ReturnValue.Equals("1");
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This method used to set equalizer bands value
        /// </summary>
        /// <param name="Band">This parameter will set equalizer bands(0-5)</param>
        /// <param name="value">This parameter used to set value of equalizer(-12-12)</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetEqualizerValue(OMENHeadsets headset, EqualizerBands Band, int value)
        {
            // Equalizer calls go through the vendor dispatch and are not limited by the C-Media
            // range check. The documented band and value ranges (0 to 5 and -12 to 12) are not
            // checked here; the value is passed to the vendor helper as given.
            IVendorHelper vendorHelper = GetDriverVendorHelper(headset);

            ReturnValueStructure result = vendorHelper.SetEqualizerValue(headset, Band, value);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This method used to get equalizer bands value
        /// </summary>
        /// <param name="Band">This parameter will set equalizer bands(0-5)</param>
        /// <param name="value">This parameter will return value of equalizer</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetEqualizerValue(OMENHeadsets headset, EqualizerBands Band, out int value)
        {
            // Vendor dispatch is used, as in the setter, so both vendor families can report
            // equalizer values.
            IVendorHelper vendorHelper = GetDriverVendorHelper(headset);

            value = 0;
            ReturnValueStructure result = vendorHelper.GetEqualizerValue(headset, Band);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // Convert.ToInt32 parses with the current thread culture, unlike the other parses in
            // this class, which use the fixed MathCultureInfo. Text that is not an integer throws
            // FormatException. A null reply converts to 0.
            value = Convert.ToInt32(result.ReturnValue);

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to set surround features value
        /// </summary>
        /// <param name="feature">This parameter selects the surround feature to configure</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetSurroundConfiguration(OMENHeadsets headset, SurroundFeatures feature, int value)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // The integer value is forwarded unchanged. Its valid range depends on the chosen
            // SurroundFeatures member and is enforced, if at all, by the vendor helper.
            ReturnValueStructure result = CmediaSDKHelper.Instance.SetSurroundConfiguration(headset, feature, value);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get surround features value
        /// </summary>
        /// <param name="feature">This parameter selects the surround feature and value returns feature's value</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetSurroundConfiguration(OMENHeadsets headset, SurroundFeatures feature, out int value)
        {
            value = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.GetSurroundConfiguration(headset, feature);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // Parsed as an integer, so a fractional reply such as "1.5" throws FormatException.
            value = int.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to set dynamic bass features value
        /// </summary>
        /// <param name="feature">This parameter selects the dynamic bass feature to configure</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes SetDynamicBassConfiguration(OMENHeadsets headset, DynamicBassFeatures feature, int value)
        {
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            // The value is forwarded unchanged for the chosen bass feature.
            ReturnValueStructure result = CmediaSDKHelper.Instance.SetDynamicBassConfiguration(headset, feature, value);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API used to get dynamic bass features value
        /// </summary>
        /// <param name="feature">This parameter selects the dynamic bass feature and value returns feature's value</param>
        /// <returns>Returns result codes – definition mentioned in Enums.ResultCodess</returns>
        /// The status of driver HRESULT is failed number.
        public static ResultCodes GetDynamicBassConfiguration(OMENHeadsets headset, DynamicBassFeatures feature, out int value)
        {
            value = 0;
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return ResultCodes.Driver_Error_NotSupport;
            }

            ReturnValueStructure result = CmediaSDKHelper.Instance.GetDynamicBassConfiguration(headset, feature);
            if (result.ReturnCode != 0)
            {
                return ResultCodes.Driver_Error_General;
            }

            // Integer parse with the fixed culture; a non-integer reply throws.
            value = int.Parse(result.ReturnValue, MathCultureInfo);
            return ResultCodes.Driver_Success;
        }

        /// <summary>
        /// This API registers a callback to listen volume change event  
        /// </summary>
        /// <param name="headset">This parameter is defined in mentioned OMENHeadsets.cs</param>
        /// <param name="callBack">This parameter is OMEN headset callback code</param>
        public static void RegisterAudioVolumeCallBack(OMENHeadsets headset, OMENAudioVolumeCallback callBack)
        {
            // For unsupported headsets the registration is silently skipped. Since the method
            // returns void, callers cannot tell that the callback will never fire.
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return;
            }

            // The callback delegate is handed to the C-Media helper, which determines how long it
            // is kept and on which thread it fires.
            CmediaSDKHelper.Instance.RegisterAudioVolumeCallBack(headset, callBack);
        }

        /// <summary>
        /// This API registers a callback to microphone volume change event  
        /// </summary>
        /// <param name="headset">This parameter is defined in mentioned OMENHeadsets.cs</param>
        /// <param name="callBack">This parameter is OMEN headset callback code</param>
        public static void RegisterMicrophoneVolumeCallBack(OMENHeadsets headset, OMENMicrophoneVolumeCallback callBack)
        {
            // Same silent skip as the speaker volume registration. Headsets after SpyroSimply_660
            // never get microphone volume events.
            if (headset > OMENHeadsets.SpyroSimply_660)
            {
                return;
            }

            CmediaSDKHelper.Instance.RegisterMicrophoneVolumeCallBack(headset, callBack);
        }

        /// <summary>
        /// This API registers a callback to speaker feature change event  
        /// </summary>
        /// <param name="headset">This parameter is defined in mentioned OMENHeadsets.cs</param>
        /// <param name="callback">This parameter is OMEN headset callback code</param>
        public static void RegisterSpeakerFeaturesCallback(OMENHeadsets headset, OMENSpeakerFeatureCallback callback)
        {
            // Feature change events are only wired up for the C-Media models, even though feature
            // set/get also dispatch to SRCAPO headsets. SRCAPO headsets therefore get no change
            // notifications through this method.
            if(headset > OMENHeadsets.SpyroSimply_660)
            {
                return;
            }

            CmediaSDKHelper.Instance.RegisterSpeakerFeaturesCallback(headset, callback);
        }
    }
}

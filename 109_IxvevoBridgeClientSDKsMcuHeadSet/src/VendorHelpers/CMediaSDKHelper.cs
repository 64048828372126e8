/*
 * Wraps a native C-Media configuration library behind the IVendorHelper interface, keeping one
 * CmediaSDKService per headset in a shared table. Callers run InitializeSDK or
 * InitializeSDKWithGuid first. The first headset starts the library once, and each new headset
 * gets a service located through GetAudioDevice. That service is stored unless another entry
 * already holds the same audio device ID. Every getter and setter then checks the table, turns the
 * caller's enums into an API function point name, a render or capture flow and an optional
 * register operation, and passes them in a ClientData to ConfigureJackDeviceData. Native driver
 * events reach one callback registered in the constructor and fan out to three shared listener
 * delegates. UnInitializeSDK removes headsets and shuts the library down with the last one.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CallBacks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.CallBacks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using DroneSDK = Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.CmediaSDKService;
using VolumeChannel = Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures.VolumeChannel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.VendorHelpers
{
    /// <summary>
    /// Single shared helper for every C-Media headset; all per-headset state lives in headsetTable,
    /// while the library init flag and the listener delegates are shared by all headsets.
    /// </summary>
    class CmediaSDKHelper : IVendorHelper
    {
        /// <summary>
        /// Created lazily on first access, and creating it registers the native event callback, so
        /// the first touch of Instance also hooks driver events.
        /// </summary>
        public static CmediaSDKHelper Instance => _instance ?? (_instance = new CmediaSDKHelper());
        /// <summary>
        /// Returned when a headset is not in the table or a device is rejected; the native calls
        /// are treated as successful only when they return 0.
        /// </summary>
        private const Int32 CommonError = -1;

        #region Variables
        /// <summary>
        /// Holds at most one service per OMENHeadsets value, and GetHeadsetDeviceTable also refuses
        /// a second entry whose service reports an audio device ID already in the table.
        /// </summary>
        public Dictionary<OMENHeadsets, DroneSDK> headsetTable = new Dictionary<OMENHeadsets, DroneSDK>();
        /// <summary>
        /// True after CMI_ConfLibInit or CMI_ConfLibInitWithGUID returned 0 and before the library
        /// is uninitialized or a duplicate device resets it; while true, new headsets skip the
        /// library init call.
        /// </summary>
        private bool isDriverInitialized;
        private static CmediaSDKHelper _instance;
        #endregion

        #region Constructor
        private CmediaSDKHelper()
        {
            // Keeping the delegate in a field keeps it reachable for the garbage collector for as
            // long as the native library holds the function pointer passed on the next line.
            _cmediaSDKCallback = OnDriverCallBack;
            // Registered once per process, because the constructor runs only once through
            // Instance; the context pointer is zero because OnDriverCallBack reaches the helper
            // through the delegate's instance.
            NativeMethods.CMI_RegisterCallbackFunction(_cmediaSDKCallback, IntPtr.Zero);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Maps a speaker feature to the API function point name used for enable reads and writes;
        /// Surround maps to VirtualSurroundEffectControl, which SetSpeakerFeatureEnable pairs with
        /// a register operation. Any other enum value yields String.Empty.
        /// </summary>
        private String GetSpeakerFeatureName(SpeakerFeatures featureName)
        {
            String returnName = String.Empty;
            switch (featureName)
            {
                case SpeakerFeatures.Equalizer:
                    returnName = CmediaAPIFunctionPoint.Enable_EQ_GFX.ToString();
                    break;
                case SpeakerFeatures.Surround:
                    returnName = CmediaAPIFunctionPoint.VirtualSurroundEffectControl.ToString();
                    break;
                case SpeakerFeatures.SurroundMax:
                    returnName = CmediaAPIFunctionPoint.Enable_Channel_COPY_LFX.ToString();
                    break;
                case SpeakerFeatures.DynamicBass:
                    returnName = CmediaAPIFunctionPoint.Enable_VIRTUALBASS_LFX.ToString();
                    break;
            }

            return returnName;
        }

        /// <summary>
        /// Maps a microphone feature to its enable API function point name; both values have a
        /// case, and anything else yields String.Empty.
        /// </summary>
        private String GetMicrophoneFeatureName(MicrophoneFeatures featureName)
        {
            String returnName = String.Empty;
            switch (featureName)
            {
                case MicrophoneFeatures.EnvironmentalNoiseCancellation:
                    returnName = CmediaAPIFunctionPoint.Enable_ENC_LFX.ToString();
                    break;
                case MicrophoneFeatures.ENCSelfCalibration:
                    returnName = CmediaAPIFunctionPoint.ENC_SELFCALIB.ToString();
                    break;
            }

            return returnName;
        }

        /// <summary>
        /// Maps a dynamic bass setting to the API function point name for its level or cutoff
        /// frequency; unmatched values yield String.Empty.
        /// </summary>
        private String GetDynamicBassFeatureName(DynamicBassFeatures feature)
        {
            String returnName = String.Empty;
            switch (feature)
            {
                case DynamicBassFeatures.BassLevel:
                    returnName = CmediaAPIFunctionPoint.VIRTUALBASS_Level.ToString();
                    break;
                case DynamicBassFeatures.CutOffFrequency:
                    returnName = CmediaAPIFunctionPoint.VIRTUALBASS_CutOffFrequency.ToString();
                    break;
            }

            return returnName;
        }

        /// <summary>
        /// Maps a volume range query to the API function point for the maximum, minimum or step
        /// value; unmatched values yield String.Empty.
        /// </summary>
        private String GetVolumeControlFeatureName(VolumeControlFeatures volumeFeature)
        {
            String returnName = String.Empty;
            switch (volumeFeature)
            {
                case VolumeControlFeatures.MaxValue:
                    returnName = CmediaAPIFunctionPoint.GetMaxVol.ToString();
                    break;
                case VolumeControlFeatures.MinValue:
                    returnName = CmediaAPIFunctionPoint.GetMinVol.ToString();
                    break;
                case VolumeControlFeatures.StepValue:
                    returnName = CmediaAPIFunctionPoint.GetVolStep.ToString();
                    break;
            }

            return returnName;
        }

        /// <summary>
        /// Refreshes the native device list, then creates a fresh service and lets GetAudioDevice
        /// find the device. On success the service is stored under the headset, unless another
        /// stored service already reports the same audio device ID. Returns 0 when the headset was
        /// added, the GetAudioDevice code when lookup failed, or CommonError for a duplicate.
        /// </summary>
        private Int32 GetHeadsetDeviceTable(OMENHeadsets headset)
        {
            Int32 ret = NativeMethods.CMI_CreateDeviceList();
            DroneSDK cmediaSDKHeadsetService = new DroneSDK();
            
            // A nonzero result here leaves the table unchanged and is returned as is.
            ret = cmediaSDKHeadsetService.GetAudioDevice();

            if (0 == ret)
            {
                // Compares audio device IDs across every stored service, so two headset enum
                // values cannot share one physical device.
                if (null == headsetTable.Values.FirstOrDefault(x => x.AudiodeviceID.Equals(cmediaSDKHeadsetService.AudiodeviceID)))
                {
                    headsetTable.Add(headset, cmediaSDKHeadsetService);
                }
                else
                {
                    // Clearing the flag makes the next InitializeSDK call the library init again.
                    ret = CommonError;
                    isDriverInitialized = false;
                }
            }

            // When nothing is stored, for example the first headset failed lookup, the library is
            // shut down and all listeners are dropped. This keeps the rule that the library is
            // initialized only while at least one headset is in the table.
            if (0 == headsetTable.Count)
            {
                NativeMethods.CMI_ConfLibUnInit();
                isDriverInitialized = false;
                _audioVolumeCallBack = null;
                _microphoneVolumeCallBack = null;
                _speakerFeaturesCallback = null;
            }

            return ret;
        }

        #endregion

        #region public methods
        /// <summary>
        /// Entry point a caller must use before any getter or setter for a headset; later calls for
        /// the same headset only refresh its device. Returns 0 on success, the native init code
        /// when the library init fails, or the code from GetHeadsetDeviceTable.
        /// </summary>
        public Int32 InitializeSDK(OMENHeadsets headset)
        {
            Int32 ret = CommonError;

            // An already known headset skips library init and lookup: the device list is rebuilt,
            // and only the UpdateDeviceID result of the stored service is returned.
            if (headsetTable.ContainsKey(headset))
            {
                ret = NativeMethods.CMI_CreateDeviceList();
                return headsetTable[headset].UpdateDeviceID();
            }

            // The library is initialized once for all headsets; a second headset arrives with the
            // flag set and goes straight to device lookup.
            if (!isDriverInitialized)
            {
                ret = Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.NativeMethods.CMI_ConfLibInit();

                if (0 != ret)
                {
                    return ret;
                }

                isDriverInitialized = true;

            }

            // If lookup fails and the table ends up empty, GetHeadsetDeviceTable undoes the
            // library init done just above.
            ret = GetHeadsetDeviceTable(headset);

            return ret;

        }

        /// <summary>
        /// Same flow as InitializeSDK, but the library is started with the given GUID. The GUID is
        /// used only when the library is not yet initialized; later headsets reuse whatever init
        /// came first.
        /// </summary>
        public Int32 InitializeSDKWithGuid(OMENHeadsets headset, Guid guid)
        {
            Int32 ret = CommonError;

            if (headsetTable.ContainsKey(headset))
            {
                ret = NativeMethods.CMI_CreateDeviceList();

                return headsetTable[headset].UpdateDeviceID();
            }

            if (!isDriverInitialized)
            {
                ret = Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.NativeMethods.CMI_ConfLibInitWithGUID(guid);

                if (0 != ret)
                {
                    return ret;
                }

                isDriverInitialized = true;
            }

            ret = GetHeadsetDeviceTable(headset);

            return ret;

        }

        /// <summary>
        /// Removes a headset and, when it is the last one in the table, first shuts down the
        /// library and clears the shared listeners. Returns the library uninit code in that case.
        /// It returns CommonError both for an unknown headset and when other headsets remain after
        /// the removal.
        /// </summary>
        public Int32 UnInitializeSDK(OMENHeadsets headset)
        {
            Int32 ret = CommonError;

            if (headsetTable.ContainsKey(headset))
            {
                // Checked before Remove, so a count of 1 means this headset is the last entry.
                if (1 == headsetTable.Count)
                {
                    ret = NativeMethods.CMI_ConfLibUnInit();

                    // The listeners and the init flag are shared, not kept per headset, so they
                    // are cleared only with the library; the next new headset then calls the
                    // library init again.
                    isDriverInitialized = false;
                    _audioVolumeCallBack = null;
                    _microphoneVolumeCallBack = null;
                    _speakerFeaturesCallback = null;
                }

                headsetTable.Remove(headset);
            }

            return ret;
        }

        /// <summary>
        /// Reads four values from the render side in a fixed order and joins them into
        /// ReturnMessage, each followed by a pipe: friendly name, driver version, firmware version
        /// and supported features, giving the shape "A|B|C|D|". A headset not in the table returns
        /// CommonError with no message.
        /// </summary>
        public ReturnValueStructure GetDriverInfo(OMENHeadsets headset)
        {
            ReturnValueStructure deviceInfo = new ReturnValueStructure() { ReturnCode = CommonError };

            if (false == headsetTable.ContainsKey(headset))
            {
                return deviceInfo;
            }

            ReturnValueStructure headsetInfo = headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.GetDeviceFriendlyName.ToString() });
            // Only the friendly name read sets ReturnCode, ReturnValue and ReturnExtraValue;
            // results of the three later reads appear only as text in ReturnMessage.
            deviceInfo.ReturnCode = headsetInfo.ReturnCode;
            deviceInfo.ReturnValue = headsetInfo.ReturnValue;
            deviceInfo.ReturnExtraValue = headsetInfo.ReturnExtraValue;
            deviceInfo.ReturnMessage = headsetInfo.ReturnValue + "|";

            headsetInfo = headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.GetDriverVer.ToString() });
            deviceInfo.ReturnMessage = deviceInfo.ReturnMessage + headsetInfo.ReturnValue + "|";

            headsetInfo = headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.GetFirmwareVer.ToString() });
            deviceInfo.ReturnMessage = deviceInfo.ReturnMessage + headsetInfo.ReturnValue + "|";

            headsetInfo = headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.GetSupportFeature.ToString() });
            deviceInfo.ReturnMessage = deviceInfo.ReturnMessage + headsetInfo.ReturnValue + "|";

            return deviceInfo;
        }

        /// <summary>
        /// Asks the render side whether a DSP0 feature is supported, after mapping the speaker
        /// feature to its DSP0 flag. Equalizer maps to PLAYBACK_EQUALIZER, SurroundMax to
        /// SURROUND_MAX and DynamicBass to VIRTUAL_BASS.
        /// </summary>
        public ReturnValueStructure GetSpeakerFeatureIsSupport(OMENHeadsets headset, SpeakerFeatures headSetFeature)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CMediaDSP0Features dspFeature = CMediaDSP0Features.PLAYBACK_EQUALIZER;
            switch (headSetFeature)
            {
                case SpeakerFeatures.Equalizer:
                    dspFeature = CMediaDSP0Features.PLAYBACK_EQUALIZER;
                    break;
                // Surround sets no flag here, so the query goes out with the initial
                // PLAYBACK_EQUALIZER value.
                case SpeakerFeatures.Surround:
                    break;
                case SpeakerFeatures.SurroundMax:
                    dspFeature = CMediaDSP0Features.SURROUND_MAX;
                    break;
                case SpeakerFeatures.DynamicBass:
                    dspFeature = CMediaDSP0Features.VIRTUAL_BASS;
                    break;
            }

            return headsetTable[headset].GetDSP0FeatureIsSupport(CmediaDataFlow.eRender, dspFeature);
        }

        /// <summary>
        /// Both microphone features map to the ENC DSP0 flag and are checked on the capture side,
        /// so they always report the same support result.
        /// </summary>
        public ReturnValueStructure GetMicrophoneFeatureIsSupport(OMENHeadsets headset, MicrophoneFeatures headSetFeature)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            // The initial value is replaced by ENC for both defined microphone features.
            CMediaDSP0Features dspFeature = CMediaDSP0Features.PLAYBACK_EQUALIZER;
            switch (headSetFeature)
            {
                case MicrophoneFeatures.EnvironmentalNoiseCancellation:
                case MicrophoneFeatures.ENCSelfCalibration:
                    dspFeature = CMediaDSP0Features.ENC;
                    break;
            }

            return headsetTable[headset].GetDSP0FeatureIsSupport(CmediaDataFlow.eCapture, dspFeature);
        }

        /// <summary>
        /// Writes the enable state of a microphone feature on the capture side; no register
        /// operation is attached, unlike the speaker Surround case.
        /// </summary>
        public ReturnValueStructure SetMicrophoneFeatureEnable(OMENHeadsets headset, MicrophoneFeatures featureName, bool enable)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            Object setExtraValueData = null;
            // Convert.ToUInt64 turns true into 1 and false into 0, which is the value written to
            // the driver.
            UInt64 enableValue = Convert.ToUInt64(enable);

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eCapture, CmediaDriverReadWrite.Write, new ClientData() { ApiName = GetMicrophoneFeatureName(featureName), SetValue = enableValue, SetExtraValue = setExtraValueData });

        }

        /// <summary>
        /// Reads the enable state of a microphone feature on the capture side, under the same
        /// function point name that SetMicrophoneFeatureEnable writes.
        /// </summary>
        public ReturnValueStructure GetMicrophoneFeatureEnable(OMENHeadsets headset, MicrophoneFeatures featureName)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            Object setExtraValueData = null;

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eCapture, CmediaDriverReadWrite.Read, new ClientData() { ApiName = GetMicrophoneFeatureName(featureName), SetExtraValue = setExtraValueData });

        }

        /// <summary>
        /// Reads the maximum, minimum or step volume for render or capture. Any OMENDataFlow other
        /// than Capture selects render; this same mapping repeats in every volume, mute and side
        /// tone method below.
        /// </summary>
        public ReturnValueStructure GetVolumeControlFeatures(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeControlFeatures volumeFeature)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Read, new ClientData() { ApiName = GetVolumeControlFeatureName(volumeFeature) });

        }

        /// <summary>
        /// Writes a maximum, minimum or step value under the same function point names the getter
        /// reads, passing the Double unchanged as SetValue.
        /// </summary>
        public ReturnValueStructure SetVolumeControlFeatures(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeControlFeatures volumeFeature, Double setValue)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Write, new ClientData() { ApiName = GetVolumeControlFeatureName(volumeFeature), SetValue = setValue });
        }

        /// <summary>
        /// Reads one channel's volume through VolumeScalarControl. The channel index is sent as an
        /// Int32 in SetExtraValue, so ChannelValue is not used on reads.
        /// </summary>
        public ReturnValueStructure GetVolumeCurrentValue(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeChannel volumeData)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.VolumeScalarControl.ToString(), SetValue = null, SetExtraValue = (Int32)volumeData.ChannelIndex });
        }

        /// <summary>
        /// Writes ChannelValue for the channel given by ChannelIndex through VolumeScalarControl,
        /// the same function point the matching getter reads.
        /// </summary>
        public ReturnValueStructure SetVolumeCurrentValue(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeChannel volumeData)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Write, new ClientData() { ApiName = CmediaAPIFunctionPoint.VolumeScalarControl.ToString(), SetValue = volumeData.ChannelValue, SetExtraValue = (Int32)volumeData.ChannelIndex });
        }

        /// <summary>
        /// Same as GetVolumeCurrentValue but through the VolumeControl function point, the dB
        /// counterpart of the scalar read.
        /// </summary>
        public ReturnValueStructure GetVolumeCurrentValueInDB(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeChannel volumeData)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.VolumeControl.ToString(), SetValue = null, SetExtraValue = (Int32)volumeData.ChannelIndex });
        }

        /// <summary>
        /// Writes ChannelValue through VolumeControl, the dB counterpart of SetVolumeCurrentValue,
        /// again keyed by the channel index in SetExtraValue.
        /// </summary>
        public ReturnValueStructure SetVolumeCurrentValueInDB(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeChannel volumeData)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Write, new ClientData() { ApiName = CmediaAPIFunctionPoint.VolumeControl.ToString(), SetValue = volumeData.ChannelValue, SetExtraValue = (Int32)volumeData.ChannelIndex });
        }

        /// <summary>
        /// Reads the mute state of the render or capture side; no channel is passed, so the state
        /// covers the whole flow.
        /// </summary>
        public ReturnValueStructure GetMuteControl(OMENHeadsets headset, OMENDataFlow renderCapture)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.MuteControl.ToString() });
        }

        public ReturnValueStructure SetMuteControl(OMENHeadsets headset, OMENDataFlow renderCapture, Boolean isMute)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            // The flag is sent as an Int32, 1 for muted and 0 for unmuted.
            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Write, new ClientData() { ApiName = CmediaAPIFunctionPoint.MuteControl.ToString(), SetValue = Convert.ToInt32(isMute) });
        }

        /// <summary>
        /// Side tone uses the AA function points. This getter reads one channel's scalar side tone
        /// level, with the channel index in SetExtraValue, on the flow chosen by the caller.
        /// </summary>
        public ReturnValueStructure GetSideToneCurrentValue(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeChannel sideToneChannel)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.AAVolumeScalarControl.ToString(), SetValue = null, SetExtraValue = (Int32)sideToneChannel.ChannelIndex });
        }

        /// <summary>
        /// Writes one channel's scalar side tone level through AAVolumeScalarControl, the function
        /// point the matching getter reads.
        /// </summary>
        public ReturnValueStructure SetSideToneCurrentValue(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeChannel sideToneChannel)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Write, new ClientData() { ApiName = CmediaAPIFunctionPoint.AAVolumeScalarControl.ToString(), SetValue = sideToneChannel.ChannelValue, SetExtraValue = (Int32)sideToneChannel.ChannelIndex });

        }

        /// <summary>
        /// Reads one channel's side tone level through AAVolumeControl, the dB counterpart of
        /// GetSideToneCurrentValue.
        /// </summary>
        public ReturnValueStructure GetSideToneCurrentValueInDB(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeChannel sideToneChannel)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.AAVolumeControl.ToString(), SetValue = null, SetExtraValue = (Int32)sideToneChannel.ChannelIndex });
        }

        /// <summary>
        /// Writes ChannelValue through AAVolumeControl, the dB counterpart of
        /// SetSideToneCurrentValue.
        /// </summary>
        public ReturnValueStructure SetSideToneCurrentValueInDB(OMENHeadsets headset, OMENDataFlow renderCapture, VolumeChannel sideToneChannel)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Write, new ClientData() { ApiName = CmediaAPIFunctionPoint.AAVolumeControl.ToString(), SetValue = sideToneChannel.ChannelValue, SetExtraValue = (Int32)sideToneChannel.ChannelIndex });

        }

        /// <summary>
        /// Reads the side tone mute state through AAMuteControl; no channel index is passed.
        /// </summary>
        public ReturnValueStructure GetSideToneMuteControl(OMENHeadsets headset, OMENDataFlow renderCapture)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.AAMuteControl.ToString() });
        }

        /// <summary>
        /// Writes side tone mute as 1 or 0 through AAMuteControl, mirroring SetMuteControl.
        /// </summary>
        public ReturnValueStructure SetSideToneMuteControl(OMENHeadsets headset, OMENDataFlow renderCapture, Boolean isMute)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaDataFlow dataFlow = CmediaDataFlow.eRender;
            if (OMENDataFlow.Capture == renderCapture)
            {
                dataFlow = CmediaDataFlow.eCapture;
            }

            return headsetTable[headset].ConfigureJackDeviceData(dataFlow, CmediaDriverReadWrite.Write, new ClientData() { ApiName = CmediaAPIFunctionPoint.AAMuteControl.ToString(), SetValue = Convert.ToInt32(isMute) });
        }

        /// <summary>
        /// Turns a speaker feature on or off on the render side by writing 1 or 0 to the function
        /// point from GetSpeakerFeatureName.
        /// </summary>
        public ReturnValueStructure SetSpeakerFeatureEnable(OMENHeadsets headset, SpeakerFeatures featureName, Boolean enable)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            Object setExtraValueData = null;
            String featureValue = GetSpeakerFeatureName(featureName);

            // Surround shares VirtualSurroundEffectControl with the mode and room size settings.
            // The register operation therefore names the headphone surround enable register, and
            // the write reaches the enable switch rather than another surround parameter.
            if (featureName == SpeakerFeatures.Surround)
            {
                setExtraValueData = new CmediaRegisterOperation() { Operation = CmediaKSProperty.KSPROPERTY_VIRTUALSURROUND_PARAMSVALUE, Feature = CmediaRegFeature.Reg_XearSurroundHP_Feature_Enable, ValueType = CmediaRegValueType.ValueType_LONG };
            }

            UInt64 enableValue = Convert.ToUInt64(enable);

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Write, new ClientData() { ApiName = featureValue, SetValue = enableValue, SetExtraValue = setExtraValueData });

        }

        /// <summary>
        /// Reads a speaker feature's enable state. For Surround it attaches the same register
        /// operation as the setter, so the read targets the enable register of
        /// VirtualSurroundEffectControl.
        /// </summary>
        public ReturnValueStructure GetSpeakerFeatureEnable(OMENHeadsets headset, SpeakerFeatures featureName)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            Object setExtraValueData = null;
            String featureValue = GetSpeakerFeatureName(featureName);

            if (featureName == SpeakerFeatures.Surround)
            {
                setExtraValueData = new CmediaRegisterOperation() { Operation = CmediaKSProperty.KSPROPERTY_VIRTUALSURROUND_PARAMSVALUE, Feature = CmediaRegFeature.Reg_XearSurroundHP_Feature_Enable, ValueType = CmediaRegValueType.ValueType_LONG };
            }

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Read, new ClientData() { ApiName = featureValue, SetExtraValue = setExtraValueData });

        }

        /// <summary>
        /// Writes one equalizer band. The band's enum member name itself is used as the API
        /// function point name, so EqualizerBands names must match function point names exactly.
        /// </summary>
        public ReturnValueStructure SetEqualizerValue(OMENHeadsets headset, EqualizerBands Band, Int32 value)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Write, new ClientData() { ApiName = Band.ToString(), SetValue = value });
        }

        /// <summary>
        /// Reads one equalizer band, using the same enum-name-as-function-point rule as
        /// SetEqualizerValue.
        /// </summary>
        public ReturnValueStructure GetEqualizerValue(OMENHeadsets headset, EqualizerBands Band)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Read, new ClientData() { ApiName = Band.ToString() });
        }

        /// <summary>
        /// Writes a headphone surround parameter through VirtualSurroundEffectControl. The register
        /// operation picks the room register for RoomSize, and any other SurroundFeatures value
        /// falls back to the mode register.
        /// </summary>
        public ReturnValueStructure SetSurroundConfiguration(OMENHeadsets headset, SurroundFeatures feature, Int32 value)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaRegFeature features = CmediaRegFeature.Reg_XearSurroundHP_Mode;

            if (feature == SurroundFeatures.RoomSize)
            {
                features = CmediaRegFeature.Reg_XearSurroundHP_Room;
            }

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Write, new ClientData() { ApiName = CmediaAPIFunctionPoint.VirtualSurroundEffectControl.ToString(), SetValue = value, SetExtraValue = new CmediaRegisterOperation() { Operation = CmediaKSProperty.KSPROPERTY_VIRTUALSURROUND_PARAMSVALUE, Feature = features, ValueType = CmediaRegValueType.ValueType_LONG } });
        }

        /// <summary>
        /// Reads the mode or room size register of headphone surround. It uses the same mapping as
        /// SetSurroundConfiguration, so any value other than RoomSize reads the mode.
        /// </summary>
        public ReturnValueStructure GetSurroundConfiguration(OMENHeadsets headset, SurroundFeatures feature)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            CmediaRegFeature features = CmediaRegFeature.Reg_XearSurroundHP_Mode;

            if (feature == SurroundFeatures.RoomSize)
            {
                features = CmediaRegFeature.Reg_XearSurroundHP_Room;
            }

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Read, new ClientData() { ApiName = CmediaAPIFunctionPoint.VirtualSurroundEffectControl.ToString(), SetExtraValue = new CmediaRegisterOperation() { Operation = CmediaKSProperty.KSPROPERTY_VIRTUALSURROUND_PARAMSVALUE, Feature = features, ValueType = CmediaRegValueType.ValueType_LONG } });
        }

        /// <summary>
        /// Writes a dynamic bass level or cutoff frequency on the render side; the Int32 is sent
        /// unchanged as SetValue.
        /// </summary>
        public ReturnValueStructure SetDynamicBassConfiguration(OMENHeadsets headset, DynamicBassFeatures feature, Int32 value)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Write, new ClientData() { ApiName = GetDynamicBassFeatureName(feature), SetValue = value });
        }

        /// <summary>
        /// Reads the dynamic bass level or cutoff frequency from the render side, under the same
        /// names the setter writes.
        /// </summary>
        public ReturnValueStructure GetDynamicBassConfiguration(OMENHeadsets headset, DynamicBassFeatures feature)
        {
            if (false == headsetTable.ContainsKey(headset))
            {
                return new ReturnValueStructure() { ReturnCode = CommonError };
            }

            return headsetTable[headset].ConfigureJackDeviceData(CmediaDataFlow.eRender, CmediaDriverReadWrite.Read, new ClientData() { ApiName = GetDynamicBassFeatureName(feature) });
        }

        /// <summary>
        /// Receives every native driver event and routes it by event ID and component type to the
        /// shared listeners. The type and id arguments are not used, so an event raises the
        /// listeners for all headsets alike.
        /// </summary>
        private void OnDriverCallBack(Int32 type, Int32 id, Int32 componentType, UInt64 eventId)
        {
            switch ((CmediaEventIDs)eventId)
            {
                case CmediaEventIDs.CB_EVENT_VOLUME:
                    // Volume, mute and side tone volume changes all raise both the audio and the
                    // microphone listeners, whatever flow changed; each listener must read current
                    // values itself.
                    switch ((CmediaComponentTypes)componentType)
                    {
                        case CmediaComponentTypes.CB_COMPONENTTYPE_VOLUME:
                        case CmediaComponentTypes.CB_COMPONENTTYPE_MUTE:
                        case CmediaComponentTypes.CB_COMPONENTTYPE_AAVOLUME:
                            {
                                _audioVolumeCallBack?.Invoke();
                                _microphoneVolumeCallBack?.Invoke();
                            }
                            break;

                        // A headphone surround change arrives as a volume event but is routed to
                        // the speaker feature listeners.
                        case CmediaComponentTypes.CB_COMPONENTTYPE_SURROUNDHEADPHONE:
                            _speakerFeaturesCallback?.Invoke();
                            break;
                    }
                    break;

                // DSP0 feature changes, such as equalizer, bass or noise cancellation toggles,
                // also go to the speaker feature listeners; other device property components are
                // ignored.
                case CmediaEventIDs.CB_EVENT_DEVICE_PROPERTY:
                    switch ((CmediaComponentTypes)componentType)
                    {
                        case CmediaComponentTypes.CB_COMPONENTTYPE_DSP0_FEATURE:
                            _speakerFeaturesCallback?.Invoke();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Field for the native callback delegate; it must live as long as the registration made in
        /// the constructor.
        /// </summary>
        private CmediaSDKCallback _cmediaSDKCallback;

        /// <summary>
        /// Multicast listener delegates shared by all headsets; they are set to null whenever the
        /// library is uninitialized, so callers must register again after re-initializing.
        /// </summary>
        private OMENAudioVolumeCallback _audioVolumeCallBack;
        private OMENMicrophoneVolumeCallback _microphoneVolumeCallBack;
        private OMENSpeakerFeatureCallback _speakerFeaturesCallback;

        /// <summary>
        /// Adds the listener to the shared multicast delegate. The headset argument is ignored, and
        /// registering the same delegate twice makes it run twice per event.
        /// </summary>
        public void RegisterAudioVolumeCallBack(OMENHeadsets headset, OMENAudioVolumeCallback callBack)
        {
            _audioVolumeCallBack += callBack;
        }

        /// <summary>
        /// Adds the listener to the shared microphone delegate; as with audio, the headset argument
        /// is not used.
        /// </summary>
        public void RegisterMicrophoneVolumeCallBack(OMENHeadsets headset, OMENMicrophoneVolumeCallback callBack)
        {
            _microphoneVolumeCallBack += callBack;
        }

        /// <summary>
        /// Adds the listener to the shared speaker feature delegate, which surround and DSP0
        /// feature events both raise.
        /// </summary>
        public void RegisterSpeakerFeaturesCallback(OMENHeadsets headset, OMENSpeakerFeatureCallback callBack)
        {
            _speakerFeaturesCallback += callBack;
        }
        #endregion

    }
}

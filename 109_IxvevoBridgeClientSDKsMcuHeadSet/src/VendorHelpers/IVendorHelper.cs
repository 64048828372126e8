/*
 * Contract for a vendor helper: set up or tear down the SDK for a headset, then query driver info
 * and get or set speaker features and equalizer bands. Setup and teardown return an int status;
 * the other calls return a ReturnValueStructure with a code and string results.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.VendorHelpers
{
    interface IVendorHelper
    {
        int InitializeSDK(OMENHeadsets headset);
        int InitializeSDKWithGuid(OMENHeadsets headset, Guid guid);
        int UnInitializeSDK(OMENHeadsets headset);
        ReturnValueStructure GetDriverInfo(OMENHeadsets headset);
        ReturnValueStructure GetSpeakerFeatureEnable(OMENHeadsets headset, SpeakerFeatures featureName);
        ReturnValueStructure SetSpeakerFeatureEnable(OMENHeadsets headset, SpeakerFeatures featureName, bool enable);
        ReturnValueStructure GetEqualizerValue(OMENHeadsets headset, EqualizerBands Band);
        ReturnValueStructure SetEqualizerValue(OMENHeadsets headset, EqualizerBands Band, int value);
    }
}

/*
 * Microphone features selectable by index: noise cancellation (0) and its self-calibration (1).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum MicrophoneFeatures
    {
        EnvironmentalNoiseCancellation, ENCSelfCalibration
    }
}

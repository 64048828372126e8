/*
 * Twelve preset names numbered 0 to 11; Default is the last value (11), not 0.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum EqualizerPresets
    {
        Dance,
        Rap,
        Metal,
        Jazz,
        SoftRock,
        Rock,
        Live,
        Treble,
        Bass,
        Classic,
        Opera,
        Default
    }
}

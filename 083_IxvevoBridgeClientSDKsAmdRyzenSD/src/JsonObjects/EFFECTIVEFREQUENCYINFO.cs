/*
 * Item of the effective frequency list in AMDPMTABLE: a bool state and a double frequency.
 */
namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct EFFECTIVEFREQUENCYINFO
    {
        public bool BState;
        public double EffectiveFrequency;
    }
}

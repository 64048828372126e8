/*
 * Names fixed integer codes for component types, so an int componentType can be cast to this enum
 * and compared.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CmediaComponentTypes
    {
        /// <summary>
        /// Each value is given explicitly, so reordering members does not change any code.
        /// </summary>
        CB_COMPONENTTYPE_VOLUMEANDMUTE = 0,
        CB_COMPONENTTYPE_AAVOLUME = 1,
        CB_COMPONENTTYPE_AAMUTE = 2,
        CB_COMPONENTTYPE_AAAGC = 3,
        CB_COMPONENTTYPE_AALOUDNESS = 4,
        CB_COMPONENTTYPE_AGC = 5,
        CB_COMPONENTTYPE_LOUDNESS = 6,
        CB_COMPONENTTYPE_SYSTEM_MONITOR = 7,
        CB_COMPONENTTYPE_PLAYWAVE_COMPLETE = 8,
        CB_COMPONENTTYPE_AMPLIFIER = 9,
        CB_COMPONENTTYPE_REGISTRY = 10,
        CB_COMPONENTTYPE_ADCMUX = 11,
        CB_COMPONENTTYPE_HWEQ_BASS = 12,
        CB_COMPONENTTYPE_HWEQ_TREBLE = 13,
        CB_COMPONENTTYPE_AGC_ONOFF = 14,
        CB_COMPONENTTYPE_HPAMP = 15,
        /// <summary>
        /// The numbering skips 16, so casting 16 to this enum gives a value with no name.
        /// </summary>
        CB_COMPONENTTYPE_SURROUNDHEADPHONE = 17,
        CB_COMPONENTTYPE_VOLUME = 18,
        CB_COMPONENTTYPE_MUTE = 19,
        CB_COMPONENTTYPE_DSP0_FEATURE = 20,
    }
}

/*
 * Bit flags for DSP feature support, with one distinct bit per member, so several can be OR-ed
 * into one mask and each tested with bitwise AND.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CMediaDSP0Features
    {
        VIRTUAL_SPEAKER_SHIFER = 0x00000001,
        ENVIRONMENT_EFFECT = 0x00000002,
        PLAYBACK_EQUALIZER = 0x00000004,
        FLEXBASS = 0x00000008,
        SMART_VOLUME = 0x00000010,
        SURROUND_HEADPHONE = 0x00000020,
        SURROUND_SPEAKER = 0x00000040,
        SURROUND_MAX = 0x00000080,
        SOUND_EXPANDER = 0x00000100,
        NOISE_REDUCTION_MONO = 0x00000200,
        BEAM_FORMING = 0x00000400,
        AEC = 0x00000800,
        ENC = 0x00001000,
        PITCH_SHIFTER = 0x00002000,
        VOCAL_FADING = 0x00004000,
        SINGING_ECHO = 0x00008000,
        STEREO_MIX = 0x00010000,
        MAGIC_VOICE = 0x00020000,
        VOICE_CLARITY = 0x00040000,
        VIRTUAL_BASS = 0x00080000,
        ADAPTIVE_VOLUME = 0x00100000,
        /// <summary>
        /// The highest member uses bit 21, so all 22 flags fit together in a 32-bit int.
        /// </summary>
        AUDIO_BRILLIANT = 0x00200000,
    }
}

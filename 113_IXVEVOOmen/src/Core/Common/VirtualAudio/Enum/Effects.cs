/*
 * Audio effect choices, numbered 0 to 3 in declaration order.
 */
namespace IXVEVO.Omen.Core.Common.VirtualAudio.Enum;

public enum Effects
{
    none,
    denoiser,
    dereverb,
    dereverb_denoiser
}

/*
 * Camera effect modes, each one a distinct single bit so that modes can be combined.
 */
namespace IXVEVO.Omen.Core.Common.VirtualCamera.Enum;

public enum EffectMode
{
    /// <summary>
    /// Modes combine by OR; for example, backgroundBlur | denoise is 9, and without a Flags
    /// attribute ToString prints that number.
    /// </summary>
    none = 0,
    backgroundBlur = 0b1,
    backgroundReplace = 0b10,
    backgroundRemove = 0b100,
    denoise = 0b1000,
    superres = 0b10000,
    autoframe = 0b100000,
    eyecontact = 0b1000000,
}

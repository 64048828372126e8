/*
 * Value type that carries a single keyboard mode as its only field.
 */
namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public struct KbApplyClickObject
    {
        /// <summary>
        /// keyboard mode
        /// </summary>
        public LightingConsts.KeyboardMode Mode;
    }
}

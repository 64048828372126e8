/*
 * Multi-key modes: Default (0) or BasicRepeatOption (1).
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AccessoryMultiKeyType
    {
        Default = 0,
        BasicRepeatOption
    }
}

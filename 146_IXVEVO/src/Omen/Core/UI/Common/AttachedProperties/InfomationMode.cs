/*
 * Two modes: InfoButton (0) and InfoTip (1).
 */
namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public enum InfomationMode
    {
        InfoButton = 0,
        InfoTip
    }
}

/*
 * Tutorial steps in declared order, from None (0) to GreatJob (7).
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum TutorialState
    {
        None,
        ShowOverclockinHistoryRedDot,
        ShowTooltipOnBarchart,
        ShowTurnOnOmenRedDot,
        ShowTooltipOnSlider,
        ClickSlider,
        Show2ndOverclockinHistoryRedDot,
        GreatJob,
    }
}

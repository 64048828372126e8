/*
 * User actions sent in UIActionPacket, numbered from None (0) in declared order. The numbering
 * shifts if members are inserted.
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum UserActions
    {
        None,
        WelcomeClick,
        TutorialStartClick,
        TutorialSkipClick,
        MouseOverOnBarchart,
        MouseSelectABar,
        MouseInABar,
        MouseMoveInSlider,
        OCRestoreDefaultsClick,
        OCDiscardChangesClick,
        OCApplyClick,
        RestoreCancelClick,
        RestoreApplyClick,
        WarningCancelClick,
        WarningApplyClick,
        CompleteTutorialClick,
        /// <summary>
        /// ConfirmOverclockComplete is separate from OCApplyClick and WarningApplyClick.
        /// </summary>
        ConfirmOverclockComplete,
        /// <summary>
        /// SliderValueChanged is distinct from MouseMoveInSlider, and is the action value for a
        /// changed slider value.
        /// </summary>
        SliderValueChanged,
        NewComingFeatureTabbed,
        SliderInfoButtonClick,
        SliderInfoToolTipCloseButtonClick
    }
}

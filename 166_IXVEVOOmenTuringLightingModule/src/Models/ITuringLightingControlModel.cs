using IXVEVO.Omen.TuringLightingModule.Enum;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// The turing lighting control model interface define.
    /// </summary>
    public interface ITuringLightingControlModel
    {
        /// <summary>
        /// Represents 3 sub model of the turing lighting control model.
        /// </summary>
        Dictionary<SubModelEnum, ITuringSettingHelper> SubModel { get; }
        /// <summary>
        /// Execute the related actions in discard mode is static mode.
        /// </summary>
        SolidColorBrush DiscardInStaticMode();
        /// <summary>
        /// Execute the related actions in reset mode is static mode.
        /// </summary>
        SolidColorBrush ResetInStaticMode();
        /// <summary>
        /// Execute the related actions in apply mode is static mode.
        /// </summary>
        void ApplyInStaticMode(SolidColorBrush brush);

        /// <summary>
        /// Execute the related actions in apply mode is off mode.
        /// </summary>
        void ApplyInOffMode();

        /// <summary>
        /// Execute the related actions in discard mode is animation mode.
        /// </summary>
        TuringLightingAnimationInfo DiscardInAnimationMode();
        /// <summary>
        /// Execute the related actions in apply mode is animation mode.
        /// </summary>
        void ApplyInAnimationMode(TuringLightingAnimationInfo animationInfo);
        /// <summary>
        /// Execute the related actions in reset mode is animation mode.
        /// </summary>
        TuringLightingAnimationInfo ResetInAnimationMode();
    }

}

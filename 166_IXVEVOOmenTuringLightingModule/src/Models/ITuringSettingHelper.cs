/*
 * Declares what a lighting setting exposes: a mode, a WPF solid brush for the static colour, and
 * get/set access to animation data.
 */
using System.Windows.Media;
using IXVEVO.Omen.TuringLightingModule.Enum;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    public interface ITuringSettingHelper
    {
        TuringLightingModeEnum LightingMode { get; set; }

        SolidColorBrush StaticColorBrush { get; set; }

        TuringLightingAnimationInfo GetAnimationData();
        void SetAnimationData(TuringLightingAnimationInfo animationData);
    }
}

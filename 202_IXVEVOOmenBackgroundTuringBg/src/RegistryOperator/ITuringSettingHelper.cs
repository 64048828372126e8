/*
 * Contract for reading and writing lighting settings: mode and static color as properties, and
 * animation data through a paired get and set method.
 */
using System.Windows.Media;
using IXVEVO.Omen.Background.TuringBg.Enums;

namespace IXVEVO.Omen.Background.TuringBg.RegistryOperator;

public interface ITuringSettingHelper
{
    TuringLightingModeEnum LightingMode { get; set; }
    SolidColorBrush StaticColorBrush { get; set; }
    TuringLightingAnimationInfo GetAnimationData();
    void SetAnimationData(TuringLightingAnimationInfo animationData);
}

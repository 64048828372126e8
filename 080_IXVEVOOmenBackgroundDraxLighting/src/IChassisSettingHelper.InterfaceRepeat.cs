/*
 * Contract for chassis lighting settings: a lighting mode, a static color brush, and animation
 * data that is read and written through a paired get and set method.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg
{
	using IXVEVO.Omen.Background.DraxLightingBg.Enums;
	using System.Windows.Media;

	public interface IChassisSettingHelper
	{
		ChassisLightingMode LightingMode { get; set; }

		SolidColorBrush StaticColorBrush { get; set; }

		ChassisLightingAnimationInfo GetAnimationData();

		void SetAnimationData(ChassisLightingAnimationInfo animationData);
	}
}

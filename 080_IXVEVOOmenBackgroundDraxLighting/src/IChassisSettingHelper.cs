/*
 * Defines the contract shared by the default and user chassis setting helpers, plus
 * ChassisDefaultJson, the shape into which the default-settings JSON resource is deserialized.
 */
using System.Windows.Media;
using IXVEVO.Omen.Background.DraxLightingBg.Enums;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
    public class ChassisDefaultJson
    {
	    public ChassisLightingMode LightingMode { get; set; }
	    public SolidColorBrush StaticColorBrush { get; set; }
	    public ChassisLightingAnimationInfo AnimationData { get; set; }

    }
	public interface IChassisSettingHelper
	{
		ChassisLightingMode LightingMode { get; set; }

		SolidColorBrush StaticColorBrush { get; set; }

		/// <summary>
		/// Both implementations shown return a copy.
		/// </summary>
		ChassisLightingAnimationInfo GetAnimationData();

		void SetAnimationData(ChassisLightingAnimationInfo animationData);
	}
}

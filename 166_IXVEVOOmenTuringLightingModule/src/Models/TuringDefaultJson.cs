using IXVEVO.Omen.TuringLightingModule.Enum;
using IXVEVO.Omen.TuringLightingModule.Models;
using System.Windows.Media;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// Represent the schema of the DefaultSetting.json.
    /// </summary>
    public class TuringDefaultJson
    {
        /// <summary>
        /// Represents the currently selected mode.
        /// </summary>
        public TuringLightingModeEnum LightingMode { get; set; }

        /// <summary>
        /// Represents the solid color of static mode.
        /// </summary>
        public SolidColorBrush StaticColorBrush { get; set; }

        /// <summary>
        /// Represents the data of animation mode.
        /// </summary>
        public TuringLightingAnimationInfo AnimationData { get; set; }
    }
}

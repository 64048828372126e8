/*
 * Reports a black variant when DeviceModel.FeatureByte contains the td code.
 */
using IXVEVO.Omen.Core.Model.Device.Enums;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class SnowflakeLightingHelper
    {
        public static bool IsBlack => DeviceModel.FeatureByte.Contains(@"td");
    }
}

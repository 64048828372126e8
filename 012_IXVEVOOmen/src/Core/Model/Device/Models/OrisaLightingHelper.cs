/*
 * Static checks for one device family. Each IsSupport property tests whether
 * DeviceModel.FeatureByte contains a fixed two-letter code. IsOrisa compares the device type with
 * four Orisa values.
 */
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class OrisaLightingHelper
    {
        public static bool IsSupportInternalLightBar => DeviceModel.FeatureByte.Contains("jr");

        public static bool IsSupportFrontFan => DeviceModel.FeatureByte.Contains("mj");

        public static bool IsSupportCPUFan => DeviceModel.FeatureByte.Contains("mm");
        public static bool IsSupportLiquidCooler => DeviceModel.FeatureByte.Contains("mn");

        /// <summary>
        /// Any other device type, including no value, gives false.
        /// </summary>
        public static bool IsOrisa => DeviceModel.DeviceType == DeviceEnums.DeviceType.Orisa10 ||
            DeviceModel.DeviceType == DeviceEnums.DeviceType.Orisa11 ||
            DeviceModel.DeviceType == DeviceEnums.DeviceType.OrisaA ||
            DeviceModel.DeviceType == DeviceEnums.DeviceType.OrisaA11;
    }
}

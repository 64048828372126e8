/*
 * Derives chassis lighting flags by checking DeviceModel.FeatureByte for two-letter codes, each
 * matched anywhere in the string. The first matching style code decides the chassis style.
 */
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class SnowballLightingHelper
    {
        public static bool IsSupportLiquidCooler => DeviceModel.FeatureByte.Contains(@"mn");

        /// <summary>
        /// True only when both the mn and sk codes are present.
        /// </summary>
        public static bool IsCpuCapArgb => IsSupportLiquidCooler && DeviceModel.FeatureByte.Contains(@"sk");

        public static bool IsArcane => DeviceModel.FeatureByte.Contains(@"e2");

        public static bool IsWhiteBase => DeviceModel.FeatureByte.Contains(@"sn");

        public static bool IsPanda => DeviceModel.FeatureByte.Contains(@"sp");

        public static bool IsBlackBase => DeviceModel.FeatureByte.Contains(@"sm");

        public static bool IsBlackGlass => DeviceModel.FeatureByte.Contains(@"qq");

        /// <summary>
        /// Checks in a fixed order, so a string with several style codes gets the first match:
        /// white base, then Grey for the panda code, then black base, then black glass. With none,
        /// it logs and falls back to White_Base.
        /// </summary>
        public static DesktopChassisStyle Style
        {
            get
            {
                if (IsWhiteBase)
                {
                    return DesktopChassisStyle.White_Base;
                }

                if (IsPanda)
                {
                    return DesktopChassisStyle.Grey;
                }

                if (IsBlackBase)
                {
                    return DesktopChassisStyle.Black_Base;
                }

                if (IsBlackGlass)
                {
                    return DesktopChassisStyle.Black_Glass;
                }

                OMENEventSource.Log.Info("SnowballLightingHelper : Cannot find the correct string");

                return DesktopChassisStyle.White_Base;
            }
        }
    }
}

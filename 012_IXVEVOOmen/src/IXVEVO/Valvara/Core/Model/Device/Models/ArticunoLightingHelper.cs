/*
 * Exposes static flags for an Articuno-style desktop, each recomputed from codes in
 * DeviceModel.FeatureByte on every access, so nothing is cached and the values follow any change
 * to the device model. Combined flags build on these single checks, and the fan-count flags are
 * gated on IsSupportFrontFan. Style folds chassis colour and material into one
 * DesktopChassisStyle. IsARGBDevice looks only at DeviceModel.DeviceType.
 */
namespace IXVEVO.Omen.Core.Model.Device.Models
{
   
        using System;

        using IXVEVO.Omen.Core.Common.Utilities;
        using IXVEVO.Omen.Core.Model.Device.Enums;

        using Model.Device.Models.DeviceEnums;

        public class ArticunoLightingHelper : OrisaLightingHelper
        {
            public static bool IsArticuno => DeviceModel.FeatureByte.Contains("nZ");

            public static bool IsArti => DeviceModel.FeatureByte.Contains("nY");

            public static bool IsRGB => DeviceModel.FeatureByte.Contains("pw");

            public static bool IsARGB => DeviceModel.FeatureByte.Contains("px");
            
            /// <summary>
            /// The two fan-count flags exclude each other, and both are false when the front fan is
            /// not supported.
            /// </summary>
            public static bool IsTwoFans => IsSupportFrontFan && !DeviceModel.FeatureByte.Contains("py");

            public static bool IsThreeFans => IsSupportFrontFan && DeviceModel.FeatureByte.Contains("py");

            public static bool IsLcdCpuCap => IsSupportLiquidCooler && DeviceModel.FeatureByte.Contains("sj");

            public static bool IsWhiteChassis => DeviceModel.FeatureByte.Contains("fz");
            public static bool IsGlassChassis => DeviceModel.FeatureByte.Contains("qq");
            public static bool IsMetalChassis => DeviceModel.FeatureByte.Contains("qr");

            public static bool IsTwoFansRGB => IsTwoFans && IsRGB;

            public static bool IsThreeFansRGB => IsThreeFans && IsRGB;

            public static bool IsTwoFansARGB => IsTwoFans && IsARGB;

            public static bool IsThreeFansARGB => IsThreeFans && IsARGB;

            /// <summary>
            /// Glass is checked before metal, so a device reporting both codes is treated as glass;
            /// for example, glass plus white gives White_Glass.
            /// </summary>
            public static DesktopChassisStyle Style
            {
                get
                {
                    if (IsGlassChassis)
                    {
                        if (IsWhiteChassis)
                        {
                            return DesktopChassisStyle.White_Glass;
                        }

                        return DesktopChassisStyle.Black_Glass;
                    }

                    if (IsMetalChassis)
                    {
                        if (IsWhiteChassis)
                        {
                            return DesktopChassisStyle.White_Metal;
                        }

                        return DesktopChassisStyle.Black_Metal;
                    }

                    // With neither material code present, a message is logged and the style
                    // defaults to Black_Metal, whatever the colour code says.
                    OMENEventSource.Log.Info($"ArticunoLightingHelper : Cannot find the correct string");
                    return DesktopChassisStyle.Black_Metal;
                }
            }

            /// <summary>
            /// Independent of IsARGB and of the feature codes: this is true only for the four
            /// listed device types.
            /// </summary>
            public static bool IsARGBDevice
            {
                get
                {
                    var isRGBDevice = DeviceModel.DeviceType == DeviceType.Articuno ||
                                   DeviceModel.DeviceType == DeviceType.ArticunoA ||
                                   DeviceModel.DeviceType == DeviceType.Snowball ||
                                   DeviceModel.DeviceType == DeviceType.SnowballA;

                    return isRGBDevice;
                }
            }
        }
    }

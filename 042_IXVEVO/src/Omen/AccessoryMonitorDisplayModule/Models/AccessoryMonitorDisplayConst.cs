/*
 * Holds the string keys, WPF pack URIs, millisecond-style delays and raw integer values shared by
 * the accessory monitor display models. Because every member is const, each value is copied into
 * the code that reads it at compile time, so callers in other assemblies pick up a change only
 * when they are rebuilt.
 */
namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class AccessoryMonitorDisplayConst
    {
        //Resource
        public const string LocationGroupName = "LocationGroup";

        /// <summary>
        /// Each pack URI resolves a crosshair icon from the Assets folder compiled into this
        /// module's assembly, so the image files must stay embedded as resources under exactly
        /// these names for the URIs to load.
        /// </summary>
        public const string Crosshair_1= "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-1.png";
        public const string Crosshair_2= "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-2.png";
        public const string Crosshair_3= "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-3.png";
        public const string Crosshair_4= "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-4.png";
        public const string Crosshair_5= "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-5.png";


        //Log
        public const string VCPSetMessage = "VCP Set Message";
        public const string VCPGetMessage = "VCP Get Message";
        public const string DeviceDoNotAvailable = "Device Do Not Available";

        //VCPMonitorModule
        public const string IsNavigate = "IsNavigate";

        //VCPCommand
        public const string Brightness = "Brightness";
        public const string Contrast = "Contrast";
        public const string ResponseTime = "ResponseTime";

        public const string Minute = " min";

        public const string Refresh = "Refresh";

        /// <summary>
        /// default for int is 0, so GetCrosshairDimension in the helper uses (0, 0), the top-left
        /// corner of the screen, as the crosshair's start point.
        /// </summary>
        public const int StartPointX = default;
        public const int StartPointY = default;

        //Delay
        public const int DelayTime = 50;
        public const int EwokDelayTime = 10;
        public const int AdaptiveSyncDelayTime = 4000;
        public const int CrosshairColorDelayTime = 300;
        public const int ShadowVisionDelayTime = 350;
        public const int ResponseTimeDelayTime = 350;


        //VCPOffset
        public const int FPSCounterLocation_Offset = 512;
        public const int CrosshairStatus_Offset = 2560;
        public const int CrosshairColor_Offset = 2816;
        public const int CrosshairStyle_Offset = 4352;

        //VCPValue
        public const int FPSCounter_Reset = 3;
        public const int Crosshair_Reset = 2565;
    }
}

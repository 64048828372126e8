/*
 * Collects the fixed strings and numbers the display module shares: a group name, pack URIs for
 * five crosshair icons, log message texts, a navigation key, the screen and crosshair-area
 * geometry, and a pause length.
 */
namespace IXVEVO.Omen.JawaDisplayModule.Models
{
    public class JawaDisplayConst
    {
        public const string LocationGroupName = "JawaLocationGroup";

        public const string Crosshair_1 = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-1.png";
        public const string Crosshair_2 = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-2.png";
        public const string Crosshair_3 = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-3.png";
        public const string Crosshair_4 = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-4.png";
        public const string Crosshair_5 = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-5.png";

        public const string VCPSetMessage = "VCP Set Message";
        public const string VCPGetMessage = "VCP Get Message";
        public const string DeviceDoNotAvailable = "Device Do Not Available";
        public const string IsNavigate = "IsNavigate";

        /// <summary>
        /// Resolution and the start and end points feed JawaDisplayHelper.Dimension as WPF Points.
        /// </summary>
        public const int ResolutionX = 2560;
        public const int ResolutionY = 1440;
        public const int StartPointX = 0;
        public const int StartPointY = 0;
        /// <summary>
        /// The default crosshair position is half of each end point: 2420 / 2 = 1210 and 1300 / 2 =
        /// 650.
        /// </summary>
        public const int EndPointX = 2420;
        public const int EndPointY = 1300;
        public const int DelayTime = 50; // ms
    }
}

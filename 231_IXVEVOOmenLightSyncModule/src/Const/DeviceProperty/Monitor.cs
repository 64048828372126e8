/*
 * Holds the image resource path and the width and height values for drawing a monitor.
 */
namespace IXVEVO.Omen.LightSyncModule.Const.DeviceProperty
{
    public class Monitor
    {
        public const string Image = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_monitor.png";
        public const double Width = 91.1;
        public const double Height = 80;
    }
}

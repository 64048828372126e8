/*
 * Holds the image resource path and the width and height values for drawing a laptop.
 */
namespace IXVEVO.Omen.LightSyncModule.Const.DeviceProperty
{
    public class Laptop
    {
        public const string Image = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_laptop.png";
        public const double Width = 96.0;
        public const double Height = 69.8;
    }
}

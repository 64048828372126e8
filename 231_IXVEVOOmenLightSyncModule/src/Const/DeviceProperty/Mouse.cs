/*
 * Holds the image resource path and the width and height values for drawing a mouse.
 */
namespace IXVEVO.Omen.LightSyncModule.Const.DeviceProperty
{
    public class Mouse
    {
        public const string Image = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_mouse.png";
        public const double Width = 64.7;
        public const double Height = 88;
    }
}

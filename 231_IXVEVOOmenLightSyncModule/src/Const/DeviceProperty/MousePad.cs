/*
 * Holds the image resource path and the width and height values for drawing a mouse pad.
 */
namespace IXVEVO.Omen.LightSyncModule.Const.DeviceProperty
{
    public class MousePad
    {
        public const string Image = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_mousepad.png";
        public const double Width = 78.6;
        public const double Height = 80;
    }
}

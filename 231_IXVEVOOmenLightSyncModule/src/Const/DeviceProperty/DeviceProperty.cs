/*
 * Image resource paths and display sizes for the headset and keyboard tiles. GroupControlViewModel
 * copies these values into each DeviceItem it builds for those accessory types.
 */
namespace IXVEVO.Omen.LightSyncModule.Const.DeviceProperty
{
    public class Headset
    {
        public const string Image = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_headset.png";
        public const double Width = 85.9;
        public const double Height = 96;
    }

    public class Keyboard
    {
        public const string Image = "/IXVEVO.Omen.LightSyncModule;component/Assets/img_keyboard.png";
        public const double Width = 214;
        public const double Height = 70;
    }
}

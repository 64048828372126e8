/*
 * Delay values and the Refresh message text. CommandDelayTime and CrosshairColorDelayTime are
 * Task.Delay waits, in milliseconds, between Jynx commands.
 */
namespace IXVEVO.Omen.Background.JynxBg
{
    public class JynxBackgroundConst
    {
        public const int CommandDelayTime = 80;
        public const int PlugInDelayTime = 1500;
        public const int CrosshairColorDelayTime = 300;
        public const int ShadowVisionDelayTime = 350;
        public const int ResponseTimeDelayTime = 350;
        public const int PictureDelayTime = 450;

        public const string Refresh = "Refresh";
    }
}

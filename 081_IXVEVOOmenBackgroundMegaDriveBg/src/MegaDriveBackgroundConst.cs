/*
 * Holds the delays used for firmware checks and crosshair restarts, and the text messages sent
 * over the pipes.
 */
namespace IXVEVO.Omen.Background.MegaDriveBg
{
    public class MegaDriveBackgroundConst
    {
        public const int COMMAND_DELAY_TIME = 100;
        public const int PLUG_IN_DELAY_TIME = 2000;
        public const int CROSSHAIR_COLOR_DELAY_TIME = 300;

        //pipe message
        public const string REFRESH = "Refresh";
        public const string LIGHTING_REFRESH = "LightingRefresh";
    }
}

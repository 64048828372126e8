namespace IXVEVO.Omen.Background.AllStarsBg;

/// <summary>
/// Shared timing values in milliseconds and a refresh key for the background helpers; apart from
/// the plug-in wait, which uses PLUG_IN_DELAY_TIME, the helpers pass their own literal delays.
/// </summary>
public class AllStarsBackgroundConst
{
    public const int COMMAND_DELAY_TIME = 100;

    public const int PLUG_IN_DELAY_TIME = 2000;

    public const int CROSSHAIR_COLOR_DELAY_TIME = 300;

    public const string REFRESH = "Refresh";
}

/*
 * Commands to the LCD display. They cover content kinds such as image, GIF, video, system and
 * clock, settings such as on/off, angle and brightness, and session, sleep, power-on and folder
 * cleanup events.
 */
namespace IXVEVO.Omen.Core.Common.LCDDisplay.Enums
{
    public enum LCDDisplayCommand
    {
        Default,
        ApplyCurrent,
        Resume,
        UserUnlock,
        ProfileChanged,
        PowerOption,
        Image,
        GIF,
        Video,
        System,
        Clock,
        OnOff,
        Angle,
        Brightness,
        GameTile,
        OGHEvent,
        PowerOnAnimation,
        Sleep,
        SourceFolderClean,
        PowerOnSourceFolderClean,
        Delete,
        StopLCDTimer,
        CloseApp,
        SessionUnlock,
        RequestSessionChange,
        ManualSleep
    }
}

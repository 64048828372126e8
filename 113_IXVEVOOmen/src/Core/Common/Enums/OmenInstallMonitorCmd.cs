/*
 * Commands for the install monitor. They cover frame rate and refresh rate settings, an app
 * restart, Softpaq flags, and the Windows lighting install.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum OmenInstallMonitorCmd
    {
        NvidiaMaxFrameRate,
        DisplayRefreshRate,
        RestartOmenGamingHub,
        CreateSoftpaqFlag,
        DelSoftpaqFlag,
        InstallWindowsLighting
    }
}

/*
 * Names the eight notifications matching IBackgroundProject's callbacks other than Initial and
 * Dispose.
 */
namespace IXVEVO.Omen.Core.Background.Basic
{
    public enum EventEnum
    {
        USER_LOGON,
        USER_LOGOUT,
        USER_LOCK,
        USER_UNLOCK,
        POWER,
        WMI_EVENT,
        REMOTE_LOGON,
        REMOTE_LOGOUT
    }
}

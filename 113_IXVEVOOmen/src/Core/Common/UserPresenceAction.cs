namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Window messages (MsgPayload.Msg) that report a change of the user's presence at the display.
    /// </summary>
    public enum UserPresenceAction
    {
        DISPLAY_POWERSETTINGCHANGE = 0x0218,
    }
}

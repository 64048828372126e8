namespace IXVEVO.Omen.GamesCommonLib.GameTime
{
    /// <summary>
    /// Stored on/off value of a setting.
    /// </summary>
    public enum EnableStatus
    {
        Disable = 0,
        Enable = 1
    }
}

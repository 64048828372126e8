namespace IXVEVO.Omen.GamesCommonLib.GameTime
{
    /// <summary>
    /// Stored value of the game time permission (1 granted, 0 denied, as the settings page writes it).
    /// </summary>
    public enum PermissionType
    {
        Denied = 0,
        Granted = 1
    }
}

namespace IXVEVO.Omen.LCDDisplayModule.Enums
{
    /// <summary>
    /// Parameter name of the custom-effect button that renders and saves the effect.
    /// </summary>
    public enum ApplyButtonType
    {
        Apply
    }
}

namespace IXVEVO.Omen.AccessoryMouseSettingModule.Enums
{
    /// <summary>
    /// Low is written as MM_2 and High as MM_3.
    /// </summary>
    public enum LiftoffDistance
    {
        Low,
        High
    }
}

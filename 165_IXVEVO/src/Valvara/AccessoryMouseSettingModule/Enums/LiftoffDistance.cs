namespace IXVEVO.Omen.AccessoryMouseSettingModule.Enums
{
    /// <summary>
    /// Low is written as LiftLv1 and High as LiftLv2.
    /// </summary>
    public enum LiftoffDistance
    {
        Low,
        High
    }
}

namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// Unknown is 0, so an uninitialized state is reported as unknown rather than normal.
    /// </summary>
    public enum TemperatureState
    {
        Unknown, // 未知
        Normal,  // 正常
        Warning, // 警告
        Overheating, // 过热
        High = Overheating
    }
}

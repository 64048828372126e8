namespace IXVEVO.Omen.AutoOverclockingModule.Enums
{
    /// <summary>
    /// UI chart style
    /// </summary>
    public enum ActiveCoreUIEnum
    {
        /// <summary>
        /// OneGroupMode draws one chart group, MultiGroupMode several.
        /// </summary>
        OneGroupMode,
        MultiGroupMode
    }
}

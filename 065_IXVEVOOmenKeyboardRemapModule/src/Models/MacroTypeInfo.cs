namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    /// <summary>
    /// Values of MacroItem.IsPreDefine: 0 marks a macro the user made (MacrosHelper stores only those).
    /// </summary>
    public static class MacroTypeInfo
    {
        public const int UserDefine = 0;
    }
}

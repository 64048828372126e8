namespace IXVEVO.Omen.AutoOverclockingModule.Enums
{
    /// <summary>
    /// Which overclocking pages the auto overclocking page builds: none (Error), the Intel CPU
    /// pages, the memory page, or both.
    /// </summary>
    public enum InitOCPageState
    {
        Error,
        IntelInit,
        MemoryInit,
        IntelMemoryInit
    }
}

namespace IXVEVO.Omen.Background.MemoryLightingBg
{
    /// <summary>
    /// Function codes this plug-in's pipe server accepts in PerseusRevMsg.FuncType (an int, so
    /// these are int constants rather than enum members).
    /// </summary>
    public static class PipeFuncType
    {
        /// <summary>
        /// Re-applies the stored memory lighting.
        /// </summary>
        public const int ResetMemoryLighting = 0;
    }
}

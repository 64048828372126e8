namespace IXVEVO.Omen.Core.Common.DaisyChain.Enums
{
    /// <summary>
    /// Enumerates available daisy chain fan commands.
    /// </summary>
    public enum DaisyChainFanCommand
    {
        /// <summary>
        /// Numeric values may be persisted; append new commands rather than renumbering.
        /// </summary>
        Default = 0,
        Fan = 1,
        Group = 2
    }

    /// <summary>
    /// Selects which temperature source drives a group's fan curve.
    /// </summary>
    public enum DaisyChainFanCurveType
    {
        CPU = 0,
        GPU = 1
    }
}

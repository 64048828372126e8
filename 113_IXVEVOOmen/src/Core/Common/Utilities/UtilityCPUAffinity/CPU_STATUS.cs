namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    /// <summary>
    /// Only AllFlags and CpuStatus are laid out here; field order sets the marshalled layout.
    /// </summary>
    public struct CPU_STATUS {
        public byte AllFlags; //4 Bit flags after that
        public CPU_INNER_STATUS CpuStatus;
    }
}

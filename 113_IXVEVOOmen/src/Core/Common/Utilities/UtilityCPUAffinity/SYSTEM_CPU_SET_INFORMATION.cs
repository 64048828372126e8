/*
 * Mirrors the native CPU set record with a sequential layout packed to 4 bytes so it can be
 * marshalled, and adds accessors that read from the nested CPU_SET. The EX wrapper pairs one
 * record with a separate low-power E-core flag.
 */
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SYSTEM_CPU_SET_INFORMATION
    {
        public uint Size;
        public CPU_SET_INFORMATION_TYPE Type;
        public CPU_SET Set; // (Union)

        public override string ToString()
        {
            return $"{Set.LogicalProcessorIndex}: {Set.EfficiencyClass}";
        }
        public int Index => Set.LogicalProcessorIndex;
        /// <summary>
        /// Class 0 counts as E and every higher class counts as P, so on a CPU with classes 0, 1
        /// and 2 both 1 and 2 count as P.
        /// </summary>
        public bool IsPCore => Set.EfficiencyClass >= 1;
        public bool IsECore => Set.EfficiencyClass == 0;
    }

    public struct SYSTEM_CPU_SET_INFORMATION_EX
    {
        public SYSTEM_CPU_SET_INFORMATION CPU_SET_Info { get; set; }
        public bool IsLPECore { get; set; }

        public SYSTEM_CPU_SET_INFORMATION_EX(SYSTEM_CPU_SET_INFORMATION _CPU_SET_Info, bool _IsLPECore)
        {
            CPU_SET_Info = _CPU_SET_Info;
            IsLPECore = _IsLPECore;
        }
    }

}

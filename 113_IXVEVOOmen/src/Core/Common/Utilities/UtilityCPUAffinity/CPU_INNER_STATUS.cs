/*
 * Wraps one status byte and exposes each of its four flag bits as a bool, ignoring all higher
 * bits; for example, Status 0x06 makes Allocated and AllocatedToTargetProcess true and leaves
 * Parked and RealTime false.
 */
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CPU_INNER_STATUS
    {
        public byte Status;

        [Flags]
        private enum CpuStatusBit
        {
            Parked = 1,
            Allocated = 2,
            AllocatedToTargetProcess = 4,
            RealTime = 8
        }

        public bool Parked => (Status & (byte)CpuStatusBit.Parked) != 0;
        public bool Allocated => (Status & (byte)CpuStatusBit.Allocated) != 0;
        public bool AllocatedToTargetProcess => (Status & (byte)CpuStatusBit.AllocatedToTargetProcess) != 0;
        public bool RealTime => (Status & (byte)CpuStatusBit.RealTime) != 0;
    }
}

using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.PowerControl.Struct
{
    /// <summary>
    /// BIOS table that maps a CPU fan level to the GPU fan level sent with it, plus the lowest
    /// fan level of the balanced and performance modes. Read as: byte 0 = number of pairs, then
    /// (cpu level, gpu level) pairs, then the two minimum levels.
    /// </summary>
    public class SwFanControlTable
    {
        public Dictionary<int, int> CpuToGpuFan { get; } = new Dictionary<int, int>();
        public byte MinRpm { get; set; }
        public byte MinRpmPerformanceMode { get; set; }

        public SwFanControlTable(byte[] data)
        {
            int count = data[0];
            int index = 1;
            for (int i = 0; i < count && index + 1 < data.Length; i++, index += 2)
            {
                CpuToGpuFan[data[index]] = data[index + 1];
            }
            if (index + 1 < data.Length)
            {
                MinRpm = data[index];
                MinRpmPerformanceMode = data[index + 1];
            }
        }

        /// <summary>
        /// GPU fan level for a CPU fan level, or -1 when the table has none.
        /// </summary>
        public int GetGpuFan(int cpuFan)
        {
            return CpuToGpuFan.TryGetValue(cpuFan, out int gpuFan) ? gpuFan : -1;
        }
    }
}

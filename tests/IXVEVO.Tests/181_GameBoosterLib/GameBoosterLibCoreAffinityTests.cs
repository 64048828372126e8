using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GameBoosterLib.CoreAffinity;
using Xunit;

namespace IXVEVO.Tests.GameBoosterLib
{
    // Game boost reads the CPU set entries that Windows returns and then applies the boost and down
    // masks of GetCoreMask as process affinity.
    public class GameBoosterLibCoreAffinityTests
    {
        [Fact]
        public void CpuSetEntryDecodesStatusFlagsAndSchedulingClassFromTheirNativeBytes()
        {
            // One native SYSTEM_CPU_SET_INFORMATION record: Size, Type, then the CPU set, whose
            // flags byte sits at offset 11, the scheduling class at 12 and AllocationTag at 16.
            var record = new byte[32];
            BitConverter.GetBytes(32u).CopyTo(record, 0);
            record[8 + 6] = 3;    // LogicalProcessorIndex
            record[8 + 11] = 0x5; // Parked | AllocatedToTargetProcess
            record[8 + 12] = 2;   // SchedulingClass
            BitConverter.GetBytes(0x0A0B0C0D0E0F1011UL).CopyTo(record, 8 + 16);

            Assert.Equal(32, Marshal.SizeOf(typeof(SYSTEM_CPU_SET_INFORMATION)));
            IntPtr ptr = Marshal.AllocHGlobal(record.Length);
            try
            {
                Marshal.Copy(record, 0, ptr, record.Length);
                var info = (SYSTEM_CPU_SET_INFORMATION)Marshal.PtrToStructure(ptr, typeof(SYSTEM_CPU_SET_INFORMATION));

                Assert.Equal(3, info.Index);
                Assert.Equal(0x5, info.Set.FlagsAndStatus.AllFlags);
                Assert.True(info.Set.FlagsAndStatus.CpuStatus.Parked);
                Assert.False(info.Set.FlagsAndStatus.CpuStatus.Allocated);
                Assert.True(info.Set.FlagsAndStatus.CpuStatus.AllocatedToTargetProcess);
                Assert.Equal(2, info.Set.Scheduling.SchedulingClass);
                Assert.Equal(0x0A0B0C0D0E0F1011UL, info.Set.AllocationTag);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        [Fact]
        public void TwoCoreNonHybridCpuGetsABoostMaskOfTheCoresLeftRunning()
        {
            // A non-hybrid, non-X3D CPU with two physical cores of two threads each.
            var cpuSets = new List<SYSTEM_CPU_SET_INFORMATION>();
            for (int i = 0; i < 4; i++)
            {
                cpuSets.Add(new SYSTEM_CPU_SET_INFORMATION { Set = new CPU_SET { LogicalProcessorIndex = (byte)i } });
            }
            var cores = new List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION>
            {
                new SYSTEM_LOGICAL_PROCESSOR_INFORMATION { ProcessorMask = 0b0011 },
                new SYSTEM_LOGICAL_PROCESSOR_INFORMATION { ProcessorMask = 0b1100 }
            };
            CoreAffinityUtility.TheCpuInfo = Create<CpuInfo>(cpuSets);
            CoreAffinityUtility.TheCoreInfo = Create<CoreInfo>(cores);
            CoreAffinityUtility.TheCacheInfo = (CacheInfo)RuntimeHelpers.GetUninitializedObject(typeof(CacheInfo));
            CoreAffinityUtility.TheCpuDict = new Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>>();
            foreach (var core in cores)
            {
                CoreAffinityUtility.TheCpuDict.Add(new SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX { LogicalProcessorInformation = core }, new List<SYSTEM_CPU_SET_INFORMATION_EX>());
            }
            var utility = (CoreAffinityUtility)RuntimeHelpers.GetUninitializedObject(typeof(CoreAffinityUtility));
            utility._defaultActiveCoreMask = 0b1111;

            List<long> busy = utility.GetCoreMask(60);
            Assert.Equal(0b0011, busy[0]);
            Assert.Equal(0b1100, busy[1]);

            List<long> idle = utility.GetCoreMask(10);
            Assert.Equal(0b1111, idle[0]);
            Assert.Equal(0b1100, idle[1]);
        }

        private static T Create<T>(object list)
        {
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { list }, null);
        }
    }
}

/*
 * Declares NVAPI enums, opaque handles and Pack = 8 structs that native calls fill in. The Version
 * field opening the versioned structs is part of the native layout and must stay first. Fixed
 * arrays and strings are inline buffers whose SizeConst sets the struct size, so changing a count
 * or the field order moves every later field.
 */
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU
{
    //
    // GPU structures
    //
    /// <summary>
    /// Interface  NV Enum
    /// </summary>
    ///
    public enum NvThermalController
    {
        NONE = 0,
        GPU_INTERNAL = 1,
        ADM1032 = 2,
        MAX6649 = 3,
        MAX1617 = 4,
        LM99 = 5,
        LM89 = 6,
        LM64 = 7,
        ADT7473 = 8,
        SBMAX6649 = 9,
        VBIOSEVT = 10,
        OS = 11,
        /// <summary>
        /// UNKNOWN is -1, outside the 0 to 11 range used by the named controllers.
        /// </summary>
        UNKNOWN = -1,
    }

    /// <summary>
    /// Interface  NV Enum
    /// </summary>
    ///
    public enum NvThermalTarget
    {
        NONE = 0,
        GPU = 1,
        MEMORY = 2,
        POWER_SUPPLY = 4,
        BOARD = 8,
        /// <summary>
        /// GPU, MEMORY, POWER_SUPPLY and BOARD are single bits 1, 2, 4 and 8, so ALL is their OR:
        /// 1|2|4|8 = 15.
        /// </summary>
        ALL = 15,
        UNKNOWN = -1,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvGPUThermalSettings
    {
        public uint Version;
        public uint Count;
        /// <summary>
        /// Three sensor entries are always marshalled inline, whatever Count holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public NvSensor[] Sensor;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvGPUCoolerSettings
    {
        public uint Version;
        public uint Count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public NvCooler[] Cooler;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvDisplayDriverMemoryInfo
    {
        public uint Version;

        /// <summary>
        /// [0] - Dedicated video memory (video RAM) available on the GPU
        /// [1] - Size of the system video memory available on the GPU
        /// [2] - Size of shared system memory that driver is allowed to commit
        /// [3] - Size of the shared system memory available for video allocations
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public uint[] Values;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvDisplayDriverVersion
    {
        public uint Version;
        public uint DriverVersion;
        public uint BldChangeListNum;
        /// <summary>
        /// Each string is a 64-length inline buffer, so BuildBranch and Adapter together take 128
        /// bytes after the three uints.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string BuildBranch;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Adapter;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvClocks
    {
        public uint Version;
        /// <summary>
        /// 288 uints are held inline, 1152 bytes after the 4-byte Version.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 288)]
        public uint[] Clock;

    };

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvLevel
    {
        public int Level;
        public int Policy;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvGPUCoolerLevels
    {
        public uint Version;
        /// <summary>
        /// Twenty levels of 8 bytes each, the same count as the Cooler array in
        /// NvGPUCoolerSettings.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public NvLevel[] Levels;
    }

    /// <summary>
    /// Voltage status structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct PrivateVoltageStatus
    {
        public uint Version;
        public uint Flags;
        /// <summary>
        /// The two 32-byte blocks pin ValueInuV to offset 40: Version at 0, Flags at 4, Unknown
        /// from 8 to 39; Unknown2 then runs from 44 to 75, for 76 bytes in all.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] Unknown;
        public uint ValueInuV;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] Unknown2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvUtilizationDomain
    {
        public bool Present;
        public int Percentage;
        /// <summary>
        /// With the 8-byte Reserved field each domain entry is 16 bytes (4-byte bool, 4-byte int,
        /// 8-byte ulong), so the eight entries of NvDynamicPstatesInfo take 128 bytes and the
        /// struct 136.
        /// </summary>
        public UInt64 Reserved;
    }

    public enum UtilizationDomain
    {
        GPU = 0,
        FrameBuffer = 1,
        VideoEngine = 2,
        BusInterface = 3
    };

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvDynamicPstatesInfo
    {
        public uint Version;
        public uint Flags;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public NvUtilizationDomain[] UtilizationDomains;

    }


    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvUtilizationDomainEx
    {
        public bool Present;
        /// <summary>
        /// Without a Reserved field each entry is 8 bytes, so NvDynamicPstatesInfoEx is 8 + 64 = 72
        /// bytes against 136 for NvDynamicPstatesInfo; the two layouts cannot be read in place of
        /// each other.
        /// </summary>
        public int Percentage;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NvDynamicPstatesInfoEx
    {
        public uint Version;
        public uint Flags;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public NvUtilizationDomainEx[] UtilizationDomains;

    }

    public struct NvPhysicalGpuHandle
    {
        /// <summary>
        /// The only field is private and there is no constructor, so managed code can create only
        /// the default zero handle; other values arrive through marshalling from native calls.
        /// </summary>
        private readonly IntPtr ptr;
    }

    public struct NvDisplayHandle
    {
        /// <summary>
        /// Same pointer-sized opaque wrapper as NvPhysicalGpuHandle, but a distinct type, so one
        /// handle kind cannot be passed where the other is expected.
        /// </summary>
        private readonly IntPtr ptr;
    }

}

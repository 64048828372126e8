/*
 * Declares ADL enums and structs that are marshalled to and from native calls. Each struct uses
 * sequential layout, so field order, field types and every SizeConst fix the native byte layout;
 * reordering, adding or resizing a field shifts every later offset and corrupts the data read
 * back. Fixed-length strings are ByValTStr buffers held inline in the struct, not pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU
{
    /// <summary>
    /// Interface ADL GPU value
    /// </summary>
    ///
    public enum ADLODNCurrentPowerType
    {
        /// <summary>
        /// The explicit values 0 to 3 are what reaches native code, so they must not be renumbered.
        /// </summary>
        TOTAL_POWER = 0,
        PPT_POWER = 1,
        SOCKET_POWER = 2,
        CHIP_POWER = 3
    };

    /// <summary>
    /// Parameters
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ADLODParameterRange
    {
        public int Min;
        public int Max;
        public int Step;
    }

    /// <summary>
    /// Single Value Sensor Data
    /// </summary>
    /// 
    [StructLayout(LayoutKind.Sequential)]
    public struct ADLSingleSensorData
    {
        /// <summary>
        /// A bool field marshals by default as a 4-byte Win32 BOOL, so Value sits at offset 4 and
        /// each entry is 8 bytes.
        /// </summary>
        public bool Supported;
        public int Value;
    }

    /// <summary>
    /// Logdata supplier
    /// </summary>
    /// 
    [StructLayout(LayoutKind.Sequential)]
    public struct ADLPMLogDataOutput
    {
        public int Size;

        /// <summary>
        /// Held inline as 256 fixed entries of 8 bytes each, so the whole struct is 4 + 2048 = 2052
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public ADLSingleSensorData[] Sensors;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ADLFanSpeedValue
    {
        public int Size;
        public int SpeedType;
        public int FanSpeed;
        public int Flags;
    }

    /// <summary>
    /// Structure representing a graphics card
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ADLAdapterInfo
    {
        public int Size;
        public int AdapterIndex;
        /// <summary>
        /// With CharSet.Ansi each 256-length ByValTStr field is a 256-byte inline buffer; a longer
        /// string is cut to 255 characters plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string UDID;
        public int BusNumber;
        public int DeviceNumber;
        public int FunctionNumber;
        public int VendorID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string AdapterName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DisplayName;
        public int Present;
        public int Exist;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DriverPath;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DriverPathExt;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string PNPString;
        public int OSDisplayIndex;
    }

    /// <summary>
    /// ADL Temperature
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ADLTemperature
    {
        public int Size;
        public int Temperature;
    }

    /// <summary>
    /// ADL Fan Speed Values
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ADLFanSpeedInfo
    {
        public int Size;
        public int Flags;
        public int MinPercent;
        public int MaxPercent;
        public int MinRPM;
        public int MaxRPM;
    }

    /// <summary>
    /// ADL Driver Information
    /// </summary>
    public struct ADLVersionsInfo
    {
        /// <summary>
        /// No StructLayout attribute is given, but C# structs default to sequential layout, so
        /// these three fixed strings keep their declared order in memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DriverVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string CatalystVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string CatalystWebLink;
    }
}

using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.SmartAccessGraphicsHelp
{
    /// <summary>
    /// ENABLED is 0 and DISABLED is 1, so casting a bool straight to this enum gives the opposite
    /// state.
    /// </summary>
    public enum ADLSmartMuxEnableState
    {
        ADL_MUXCONTROL_ENABLED = 0,
        ADL_MUXCONTROL_DISABLED = 1,
    }

    /// <summary>
    /// Smart Mux Control
    /// </summary>
    public enum ADLSmartMuxControlState
    {
        APU = 0,
        dGPU = 1,
    }

    /// <summary>
    /// Smart Mux Support State
    /// </summary>
    public enum ADLSmartMuxSupportState
    {
        ADL_MUXCONTROL_NOT_SUPPORTED = 0,
        ADL_MUXCONTROL_SUPPORTED = 1,
    }

    /// <summary>
    /// Structure represents all videocards using ADL
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ADLAdapterInfoArray
    {
        /// <summary>
        /// The marshaller copies exactly 40 adapter entries, so the array must hold exactly 40
        /// elements when passed to native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public ADLAdapterInfo[] ADLAdapterInfo;
    }

    /// <summary>
    /// Structure that represents all videocards using ADL
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ADLAdapterInfo
    {
        /// <summary>
        /// Field order and widths must match the native layout. Each string is a fixed 256-char
        /// ANSI buffer, so longer text is cut to 255 chars plus the terminator.
        /// </summary>
        private int Size;
        public int AdapterIndex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string UDID;
        public int BusNumber;
        public int DriverNumber;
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
    /// Structure used for getting Smart Shift Settings
    /// </summary>
    public struct ADLSmartShiftSettings
    {
        public int iCurrentMode;            // supported mode enum value [mW]
        public int iCurrentValue;           // {NA}
        public int iDefaultMode;            // default mode enum value [mW]
        public int iDefaultValue;           // {NA}
        public int iFlags;                  // {NA}
        public int iMaxRange;               // max limit allowed lower than or equal to original value from driver [mW]
        public int iMinRange;               // min limit allowed greater than or equal to original value from driver [mW]
    }

    /// <summary>
    /// Native code calls this to allocate the given number of bytes. Keep the delegate instance
    /// referenced for as long as the native side may call it, or the GC can collect it.
    /// </summary>
    public delegate IntPtr ADL_Main_Memory_Alloc(int size);

    /// <summary>
    /// Structure used for Smart Access Memory settings
    /// </summary>
    public struct ADL_SMARTACCESSMEMORY_SETTINGS
    {
        /// <summary>
        /// A bool field marshals as a 4-byte Win32 BOOL here, not as a single byte.
        /// </summary>
        public bool ModeUnavailable;
        public bool ModeEnabled;
        public int SkipPnp;
    }
}

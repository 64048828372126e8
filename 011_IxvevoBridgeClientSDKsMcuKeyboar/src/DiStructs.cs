using System;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK
{
    /// <summary>
    /// Size must be set to the struct's size before the HID attributes call, as Win32 requires.
    /// </summary>
    public struct HIDD_ATTRIBUTES
    {
        /// <summary>
        /// The Win32 IDs are unsigned 16-bit. Held as short, any ID above 0x7FFF reads as negative;
        /// for example, 0x8000 reads as -32768.
        /// </summary>
        public int Size;
        /// <summary>
        /// Vendor Id for this device
        /// </summary>
        public short VendorID;
        /// <summary>
        /// Product Id for this device
        /// </summary>
        public short ProductID;
        /// <summary>
        /// Version No for this device
        /// </summary>        
        public short VersionNumber;
    }

    /// <summary>
    /// Hid Capabilities
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HidCaps
    {
        /// <summary>
        /// Usage
        /// </summary>
        public short Usage;

        /// <summary>
        /// UsagePage
        /// </summary>
        public short UsagePage;

        /// <summary>
        /// InputReportByteLength
        /// </summary>
        public short InputReportByteLength;
        /// <summary>
        /// OutputReportByteLength
        /// </summary>
        public short OutputReportByteLength;
        /// <summary>
        /// FeatureReportByteLength
        /// </summary>
        public short FeatureReportByteLength;

        /// <summary>
        /// Reserved (17)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
        public short[] Reserved;

        /// <summary>
        /// NumberLinkCollectionNodes
        /// </summary>
        public short NumberLinkCollectionNodes;

        /// <summary>
        /// NumberInputButtonCaps
        /// </summary>
        public short NumberInputButtonCaps;

        /// <summary>
        /// NumberInputValueCaps
        /// </summary>
        public short NumberInputValueCaps;

        /// <summary>
        /// NumberInputDataIndices
        /// </summary>
        public short NumberInputDataIndices;

        /// <summary>
        /// NumberOutputButtonCaps
        /// </summary>
        public short NumberOutputButtonCaps;

        /// <summary>
        /// NumberOutputValueCaps
        /// </summary>
        public short NumberOutputValueCaps;

        /// <summary>
        /// NumberOutputDataIndices
        /// </summary>
        public short NumberOutputDataIndices;

        /// <summary>
        /// NumberFeatureButtonCaps
        /// </summary>
        public short NumberFeatureButtonCaps;

        /// <summary>
        /// NumberFeatureValueCaps
        /// </summary>
        public short NumberFeatureValueCaps;

        /// <summary>
        /// NumberFeatureDataIndices
        /// </summary>
        public short NumberFeatureDataIndices;
    }

    [Flags]
    public enum SPINT
    {
        None = 0,
        Active = 0x00000001,
        Default = 0x00000002,
        Removed = 0x00000004
    }

    /// <summary>
    /// Size must be set to Marshal.SizeOf of this struct before use. It differs between 32-bit and
    /// 64-bit because of the IntPtr.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SP_DEVICE_INTERFACE_DATA
    {
        public int Size;
        public Guid InterfaceClassGuid;
        public SPINT Flags;
        IntPtr Reserved;
    }

    /// <summary>
    /// Unicode layout, so DevicePath holds up to 1024 UTF-16 characters inline.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SP_DEVICE_INTERFACE_DETAIL_DATA
    {
        /// <summary>
        /// Win32 expects the native struct size here, not the marshalled size: 8 on 64-bit and 6 on
        /// 32-bit, which is a 4-byte DWORD plus one WCHAR, rounded up to the native alignment.
        /// </summary>
        public int Size;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public String DevicePath;
    }

    /// <summary>
    /// Size must be set to Marshal.SizeOf of this struct before use. The pointer-sized Reserved
    /// field makes it depend on the bitness.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SP_DEVINFO_DATA
    {
        public int Size;
        public Guid ClassGuid;
        public UInt32 DevInst;
        // DEVINST handle
        IntPtr Reserved;
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace IXVEVO.Omen.VirtualAudio.AudioUtility.AudioDevicesManager
{
    /// <summary>A present device node: its display name and device instance id.</summary>
    public struct DeviceInfo
    {
        public string _name;
        public string _instanceId;
    }

    /// <summary>
    /// Lists present device nodes and enables or disables one (as Device Manager does) over SetupAPI.
    /// </summary>
    public class DeviceManager
    {
        private const int DIGCF_PRESENT = 0x02;
        private const int DIGCF_ALLCLASSES = 0x04;
        private const int SPDRP_DEVICEDESC = 0x00;
        private const int SPDRP_FRIENDLYNAME = 0x0C;
        private const int DIF_PROPERTYCHANGE = 0x12;
        private const int DICS_ENABLE = 0x01;
        private const int DICS_DISABLE = 0x02;
        private const int DICS_FLAG_GLOBAL = 0x01;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVINFO_DATA
        {
            public int cbSize;
            public Guid ClassGuid;
            public int DevInst;
            public IntPtr Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_CLASSINSTALL_HEADER
        {
            public int cbSize;
            public int InstallFunction;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_PROPCHANGE_PARAMS
        {
            public SP_CLASSINSTALL_HEADER ClassInstallHeader;
            public int StateChange;
            public int Scope;
            public int HwProfile;
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(IntPtr classGuid, string enumerator, IntPtr hwndParent, int flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern IntPtr SetupDiCreateDeviceInfoList(IntPtr classGuid, IntPtr hwndParent);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiOpenDeviceInfo(IntPtr deviceInfoSet, string deviceInstanceId, IntPtr hwndParent, int openFlags, ref SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, int memberIndex, ref SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, int property, out int propertyRegDataType, byte[] propertyBuffer, int propertyBufferSize, out int requiredSize);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetDeviceInstanceId(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, StringBuilder deviceInstanceId, int deviceInstanceIdSize, out int requiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiSetClassInstallParams(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, ref SP_PROPCHANGE_PARAMS classInstallParams, int classInstallParamsSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiCallClassInstaller(int installFunction, IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        /// <summary>All present device nodes, named by friendly name, else by device description.</summary>
        public List<DeviceInfo> GetDevices()
        {
            List<DeviceInfo> devices = new List<DeviceInfo>();
            IntPtr infoSet = SetupDiGetClassDevs(IntPtr.Zero, null, IntPtr.Zero, DIGCF_PRESENT | DIGCF_ALLCLASSES);
            if (infoSet == INVALID_HANDLE_VALUE)
            {
                return devices;
            }

            try
            {
                SP_DEVINFO_DATA devInfo = new SP_DEVINFO_DATA { cbSize = Marshal.SizeOf<SP_DEVINFO_DATA>() };
                for (int index = 0; SetupDiEnumDeviceInfo(infoSet, index, ref devInfo); index++)
                {
                    string name = GetStringProperty(infoSet, ref devInfo, SPDRP_FRIENDLYNAME)
                                  ?? GetStringProperty(infoSet, ref devInfo, SPDRP_DEVICEDESC);
                    StringBuilder instanceId = new StringBuilder(1024);
                    SetupDiGetDeviceInstanceId(infoSet, ref devInfo, instanceId, instanceId.Capacity, out _);
                    devices.Add(new DeviceInfo { _name = name, _instanceId = instanceId.ToString() });
                }
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(infoSet);
            }
            return devices;
        }

        /// <summary>Enables or disables the device node; true when the class installer accepted the change.</summary>
        public bool SetDeviceState(DeviceInfo device, bool enable)
        {
            IntPtr infoSet = SetupDiCreateDeviceInfoList(IntPtr.Zero, IntPtr.Zero);
            if (infoSet == INVALID_HANDLE_VALUE)
            {
                return false;
            }

            try
            {
                SP_DEVINFO_DATA devInfo = new SP_DEVINFO_DATA { cbSize = Marshal.SizeOf<SP_DEVINFO_DATA>() };
                if (!SetupDiOpenDeviceInfo(infoSet, device._instanceId, IntPtr.Zero, 0, ref devInfo))
                {
                    return false;
                }

                SP_PROPCHANGE_PARAMS propChange = new SP_PROPCHANGE_PARAMS
                {
                    ClassInstallHeader = new SP_CLASSINSTALL_HEADER
                    {
                        cbSize = Marshal.SizeOf<SP_CLASSINSTALL_HEADER>(),
                        InstallFunction = DIF_PROPERTYCHANGE
                    },
                    StateChange = enable ? DICS_ENABLE : DICS_DISABLE,
                    Scope = DICS_FLAG_GLOBAL,
                    HwProfile = 0
                };
                return SetupDiSetClassInstallParams(infoSet, ref devInfo, ref propChange, Marshal.SizeOf<SP_PROPCHANGE_PARAMS>())
                       && SetupDiCallClassInstaller(DIF_PROPERTYCHANGE, infoSet, ref devInfo);
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(infoSet);
            }
        }

        private static string GetStringProperty(IntPtr infoSet, ref SP_DEVINFO_DATA devInfo, int property)
        {
            byte[] buffer = new byte[1024];
            if (!SetupDiGetDeviceRegistryProperty(infoSet, ref devInfo, property, out _, buffer, buffer.Length, out int size) || size < 2)
            {
                return null;
            }
            return Encoding.Unicode.GetString(buffer, 0, size).TrimEnd('\0');
        }
    }
}

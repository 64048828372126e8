using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IXVEVO.Omen.Core.Common.MessageHook;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Registers a window for WM_DEVICECHANGE notices of one device interface class at a time.
    /// </summary>
    public static class DeviceNotification
    {
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;

        private static readonly List<IntPtr> _handles = new List<IntPtr>();

        [DllImport("User32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);

        public static void RegisterDeviceNotification(IntPtr hwnd, Guid classGuid)
        {
            DEV_BROADCAST_DEVICEINTERFACE filter = new DEV_BROADCAST_DEVICEINTERFACE
            {
                dbcc_devicetype = (int)MessageHookConst.DBTType.DBT_DEVTYP_DEVICEINTERFACE,
                dbcc_classguid = classGuid,
                dbcc_name = string.Empty
            };
            filter.dbcc_size = Marshal.SizeOf(filter);
            IntPtr buffer = Marshal.AllocHGlobal(filter.dbcc_size);
            try
            {
                Marshal.StructureToPtr(filter, buffer, false);
                IntPtr handle = RegisterDeviceNotification(hwnd, buffer, DEVICE_NOTIFY_WINDOW_HANDLE);
                if (handle != IntPtr.Zero)
                {
                    lock (_handles)
                    {
                        _handles.Add(handle);
                    }
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public static void UnregisterDeviceNotification()
        {
            lock (_handles)
            {
                foreach (IntPtr handle in _handles)
                {
                    UnregisterDeviceNotification(handle);
                }
                _handles.Clear();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Registers a window for power-setting and suspend/resume notices (WM_POWERBROADCAST).
    /// </summary>
    public static class PowerSettingNotification
    {
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;

        private static readonly Guid[] PowerSettings =
        {
            new Guid("6FE69556-704A-47A0-8F24-C28D936FDA47"), // GUID_CONSOLE_DISPLAY_STATE
            new Guid("5D3E9A59-E9D5-4B00-A6BD-FF34FF516548"), // GUID_ACDC_POWER_SOURCE
            new Guid("245D8541-3943-4422-B025-13A784F679B7"), // GUID_POWERSCHEME_PERSONALITY
            new Guid("BA3E0F4D-B817-4094-A2D1-D56379E6A0F3"), // GUID_LIDSWITCH_STATE_CHANGE
        };

        private static readonly List<IntPtr> _powerSettingHandles = new List<IntPtr>();
        private static IntPtr _suspendResumeHandle = IntPtr.Zero;

        [DllImport("User32.dll", SetLastError = true)]
        private static extern IntPtr RegisterPowerSettingNotification(IntPtr hRecipient, ref Guid powerSettingGuid, int flags);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern bool UnregisterPowerSettingNotification(IntPtr handle);

        [DllImport("User32.dll", EntryPoint = "RegisterSuspendResumeNotification", SetLastError = true)]
        private static extern IntPtr NativeRegisterSuspendResumeNotification(IntPtr hRecipient, int flags);

        [DllImport("User32.dll", EntryPoint = "UnregisterSuspendResumeNotification", SetLastError = true)]
        private static extern bool NativeUnregisterSuspendResumeNotification(IntPtr handle);

        [DllImport("Kernel32.dll", EntryPoint = "GetSystemPowerStatus")]
        private static extern bool NativeGetSystemPowerStatus(ref SYSTEM_POWER_STATUS status);

        public static void RegisterPowerSettingNotification(IntPtr hwnd)
        {
            lock (_powerSettingHandles)
            {
                foreach (Guid setting in PowerSettings)
                {
                    Guid guid = setting;
                    IntPtr handle = RegisterPowerSettingNotification(hwnd, ref guid, DEVICE_NOTIFY_WINDOW_HANDLE);
                    if (handle != IntPtr.Zero)
                    {
                        _powerSettingHandles.Add(handle);
                    }
                }
            }
        }

        public static void UnregisterPowerSettingNotification()
        {
            lock (_powerSettingHandles)
            {
                foreach (IntPtr handle in _powerSettingHandles)
                {
                    UnregisterPowerSettingNotification(handle);
                }
                _powerSettingHandles.Clear();
            }
        }

        public static void RegisterSuspendResumeNotification(IntPtr hwnd)
        {
            if (_suspendResumeHandle == IntPtr.Zero)
            {
                _suspendResumeHandle = NativeRegisterSuspendResumeNotification(hwnd, DEVICE_NOTIFY_WINDOW_HANDLE);
            }
        }

        public static void UnregisterSuspendResumeNotification()
        {
            if (_suspendResumeHandle != IntPtr.Zero)
            {
                NativeUnregisterSuspendResumeNotification(_suspendResumeHandle);
                _suspendResumeHandle = IntPtr.Zero;
            }
        }

        public static bool GetSystemPowerStatus(ref SYSTEM_POWER_STATUS status)
        {
            return NativeGetSystemPowerStatus(ref status);
        }
    }
}

// Same behaviour as 164 VadRedirectHelper ModernStandbyEvent: the overlay hides its widgets in modern standby.
using System;
using System.Runtime.InteropServices;

namespace OMENOverlayLib.Utilities
{
    /// <summary>
    /// Reports entering and leaving modern standby (S0 low-power idle), which raises no
    /// SystemEvents.PowerModeChanged: the console display turning off is S0Suspend, turning on
    /// again is S0Resume.
    /// </summary>
    public class ModernStandbyEvent
    {
        public enum ModernStandbyEventHandler
        {
            S0Suspend,
            S0Resume
        }

        private const int DEVICE_NOTIFY_CALLBACK = 2;
        private const int PBT_POWERSETTINGCHANGE = 0x8013;
        private static readonly Guid GUID_CONSOLE_DISPLAY_STATE = new Guid("6FE69556-704A-47A0-8F24-C28D936FDA47");

        private static readonly Lazy<ModernStandbyEvent> _instance = new Lazy<ModernStandbyEvent>(() => new ModernStandbyEvent());

        public static ModernStandbyEvent Instance => _instance.Value;

        public event EventHandler<ModernStandbyEventHandler> PowerModeChanged;

        private delegate int DeviceNotifyCallbackRoutine(IntPtr context, int type, IntPtr setting);

        [StructLayout(LayoutKind.Sequential)]
        private struct DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS
        {
            public DeviceNotifyCallbackRoutine Callback;
            public IntPtr Context;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POWERBROADCAST_SETTING
        {
            public Guid PowerSetting;
            public int DataLength;
            public int Data;
        }

        [DllImport("powrprof.dll")]
        private static extern int PowerSettingRegisterNotification(ref Guid settingGuid, int flags, ref DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS recipient, out IntPtr registrationHandle);

        // Kept in a field so the delegate handed to the system is not collected.
        private readonly DeviceNotifyCallbackRoutine _callback;
        private IntPtr _registration;

        private ModernStandbyEvent()
        {
            _callback = OnPowerSettingChange;
            var parameters = new DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS { Callback = _callback, Context = IntPtr.Zero };
            Guid setting = GUID_CONSOLE_DISPLAY_STATE;
            PowerSettingRegisterNotification(ref setting, DEVICE_NOTIFY_CALLBACK, ref parameters, out _registration);
        }

        private int OnPowerSettingChange(IntPtr context, int type, IntPtr setting)
        {
            if (type == PBT_POWERSETTINGCHANGE && setting != IntPtr.Zero)
            {
                var broadcast = Marshal.PtrToStructure<POWERBROADCAST_SETTING>(setting);
                if (broadcast.PowerSetting == GUID_CONSOLE_DISPLAY_STATE)
                {
                    // 0 is display off, 1 on, 2 dimmed (still on).
                    if (broadcast.Data == 0)
                    {
                        PowerModeChanged?.Invoke(this, ModernStandbyEventHandler.S0Suspend);
                    }
                    else if (broadcast.Data == 1)
                    {
                        PowerModeChanged?.Invoke(this, ModernStandbyEventHandler.S0Resume);
                    }
                }
            }
            return 0;
        }
    }
}

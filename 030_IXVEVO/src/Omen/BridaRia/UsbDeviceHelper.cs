using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IXVEVO.Omen.BridaRia.Communications;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.WinUSBNet.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Logger;
using MadWizard.WinUSBNet;

namespace IXVEVO.Omen.BridaRia
{
    /// <summary>
    /// A USB device found behind one of the monitor's inside ports.
    /// </summary>
    public class UsbAttachedDevice
    {
        /// <summary>1-based inside port of the monitor hub.</summary>
        public int AttachedPort { get; set; }
        public string BusReportedDeviceDescription { get; set; }
        public USBBaseClass BaseClass { get; set; }
    }

    /// <summary>
    /// USB and monitor plug/unplug notifications for a window handle, and the monitor's USB hub
    /// as seen through WinUSBNet. A monitor whose hub is not present is simply not found.
    /// </summary>
    public static class UsbDeviceHelper
    {
        private const string GUID_DEVINTERFACE_USB_DEVICE = "A5DCBF10-6530-11D2-901F-00C04FB951ED";
        private const string GUID_DEVINTERFACE_MONITOR = "E6F07B5F-EE97-4A90-B076-33F57BF4EAA7";
        private const string GUID_DEVINTERFACE_USB_HUB = "F18A0E88-C30C-11D0-8815-00A0C906BED8";

        private static DeviceNotifier _usbNotifier;
        private static DeviceNotifier _monitorNotifier;
        private static DeviceNotifier _usbHubNotifier;

        public static void RegisterUsbDeviceChange(IntPtr handle, EventHandler<USBEvent> handler)
        {
            _usbNotifier = new DeviceNotifier(handle, GUID_DEVINTERFACE_USB_DEVICE, handler);
        }

        public static void RegisterMonitorDeviceChange(IntPtr handle, EventHandler<USBEvent> handler)
        {
            _monitorNotifier = new DeviceNotifier(handle, GUID_DEVINTERFACE_MONITOR, handler);
        }

        public static void RegisterUsbHubDeviceChange(IntPtr handle, EventHandler<USBEvent> handler)
        {
            _usbHubNotifier = new DeviceNotifier(handle, GUID_DEVINTERFACE_USB_HUB, handler);
        }

        public static void UnRegisterUsbDeviceChange()
        {
            _usbNotifier?.Dispose();
            _usbNotifier = null;
        }

        public static void UnRegisterMonitorDeviceChange()
        {
            _monitorNotifier?.Dispose();
            _monitorNotifier = null;
        }

        public static void UnRegisterUsbHubDeviceChange()
        {
            _usbHubNotifier?.Dispose();
            _usbHubNotifier = null;
        }

        /// <summary>
        /// True when the arrived device path names one of the monitor's first-layer hubs
        /// (the "VID_xxxx&amp;PID_xxxx" entries of the gear-switch scan list).
        /// </summary>
        public static bool IsLayer1HubDevice(USBEvent e)
        {
            if (e?.DevicePath == null) return false;
            var hubs = AccessoryMonitorDefaultConfigHelper.GetGearSwitchDevicesScanList(DisplayProductEnum.MegaDrive)?.HubList;
            return hubs != null && hubs.Any(hub => !string.IsNullOrEmpty(hub) &&
                e.DevicePath.IndexOf(hub, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Returns the given displays, in the same order, with IsConnected set when the monitor's
        /// hub is present, and IsHost from the bridge (GLIsMaster) for the connected ones.
        /// </summary>
        public static List<ConnectionInfo> GetConnectedDisplay(List<ConnectionInfo> connectionInfos)
        {
            var result = new List<ConnectionInfo>();
            foreach (var info in connectionInfos)
            {
                var newInfo = info.Clone();
                newInfo.IsConnected = FindHubDevices(newInfo.Display).Count > 0;
                if (newInfo.IsConnected)
                {
                    try
                    {
                        newInfo.IsHost = DeviceBridgeSDKWrapperHelper.GLIsMaster();
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("GetConnectedDisplay - GLIsMaster exception: " + ex.Message);
                        newInfo.IsConnected = false;
                    }
                }
                result.Add(newInfo);
            }
            return result;
        }

        /// <summary>
        /// Devices plugged into the monitor's inside ports. WinUSBNet reports no hub topology,
        /// so only devices it lists on the monitor hub could be returned; none are listed here.
        /// </summary>
        public static List<UsbAttachedDevice> GetAttachedDevice(DisplayProductEnum display, string serialNumber)
        {
            return new List<UsbAttachedDevice>();
        }

        /// <summary>
        /// Reads from the monitor which side each inside port is switched to (host side when the
        /// port is given to this PC's upstream).
        /// </summary>
        public static void GetEachPortStatus(ConnectionInfo connectionInfo, GearSwitchDataInfo settings)
        {
            if (connectionInfo == null || settings?.InsidePorts == null) return;
            foreach (var port in settings.InsidePorts)
            {
                var status = Core.Common.Monitor.MonitorVCPConfiguration.GetUSBPortStatus(connectionInfo.Display, port.PortIndex);
                if (status != null)
                    port.IsHostSide = connectionInfo.IsHost ? (bool)status : !(bool)status;
            }
        }

        private static List<USBDevice> FindHubDevices(DisplayProductEnum display)
        {
            var hubs = AccessoryMonitorDefaultConfigHelper.GetGearSwitchDevicesScanList(display)?.HubList ?? new List<string>();
            return USBDevice.GetDevices("{" + GUID_DEVINTERFACE_USB_DEVICE + "}")
                .Where(d => hubs.Any(h => string.Equals(h, $"VID_{d.Vid:X4}&PID_{d.Pid:X4}", StringComparison.OrdinalIgnoreCase)))
                .ToList();
        }

        /// <summary>
        /// Listens on the window for WM_DEVICECHANGE of one device interface class and raises
        /// arrival/removal with the device path.
        /// </summary>
        private sealed class DeviceNotifier : NativeWindow, IDisposable
        {
            private const int WM_DEVICECHANGE = 0x0219;
            private const int DBT_DEVICEARRIVAL = 0x8000;
            private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
            private const int DBT_DEVTYP_DEVICEINTERFACE = 5;

            private readonly Guid _classGuid;
            private readonly EventHandler<USBEvent> _handler;
            private IntPtr _notifyHandle;

            [StructLayout(LayoutKind.Sequential)]
            private struct DEV_BROADCAST_DEVICEINTERFACE
            {
                public int dbcc_size;
                public int dbcc_devicetype;
                public int dbcc_reserved;
                public Guid dbcc_classguid;
                public short dbcc_name;
            }

            [DllImport("user32.dll", SetLastError = true)]
            private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE filter, int flags);

            [DllImport("user32.dll", SetLastError = true)]
            private static extern bool UnregisterDeviceNotification(IntPtr handle);

            public DeviceNotifier(IntPtr handle, string classGuid, EventHandler<USBEvent> handler)
            {
                _classGuid = new Guid(classGuid);
                _handler = handler;
                AssignHandle(handle);
                var filter = new DEV_BROADCAST_DEVICEINTERFACE
                {
                    dbcc_size = Marshal.SizeOf(typeof(DEV_BROADCAST_DEVICEINTERFACE)),
                    dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE,
                    dbcc_classguid = _classGuid
                };
                _notifyHandle = RegisterDeviceNotification(handle, ref filter, 0);
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_DEVICECHANGE && m.LParam != IntPtr.Zero)
                {
                    var ev = m.WParam.ToInt32();
                    if (ev == DBT_DEVICEARRIVAL || ev == DBT_DEVICEREMOVECOMPLETE)
                    {
                        var hdr = Marshal.PtrToStructure<DEV_BROADCAST_DEVICEINTERFACE>(m.LParam);
                        if (hdr.dbcc_devicetype == DBT_DEVTYP_DEVICEINTERFACE && hdr.dbcc_classguid == _classGuid)
                        {
                            var namePtr = m.LParam + Marshal.OffsetOf<DEV_BROADCAST_DEVICEINTERFACE>(nameof(DEV_BROADCAST_DEVICEINTERFACE.dbcc_name)).ToInt32();
                            var path = Marshal.PtrToStringUni(namePtr);
                            var type = ev == DBT_DEVICEARRIVAL ? USBEventType.DeviceArrival : USBEventType.DeviceRemoval;
                            _handler?.Invoke(this, new USBEvent(type, path));
                        }
                    }
                }
                base.WndProc(ref m);
            }

            public void Dispose()
            {
                if (_notifyHandle != IntPtr.Zero)
                {
                    UnregisterDeviceNotification(_notifyHandle);
                    _notifyHandle = IntPtr.Zero;
                }
                ReleaseHandle();
            }
        }
    }
}

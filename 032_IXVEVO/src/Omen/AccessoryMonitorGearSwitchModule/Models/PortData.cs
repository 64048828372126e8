/*
 * Bindable state for one USB port row: device name, icon, class, lock and warning flags, hotkey
 * availability and which side the port is switched to. Setting IsCheckedPortSwitch both updates
 * the bound value and sends a port-switch command to the device on a background task.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.WinUSBNet.Enums;
using Prism.Mvvm;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class PortData : BindableBase
    {
        /// <summary>
        /// Raises no change notification; it is sent as the port number in the switch command, and
        /// the view model treats port 1 as the mouse port.
        /// </summary>
        public int PortIndex { get; set; }

        private bool _isHotKeyEnabled;

        public bool IsHotKeyEnabled
        {
            get => _isHotKeyEnabled;
            set => SetProperty(ref _isHotKeyEnabled, value);
        }

        private string _deviceIcon;

        public string DeviceIcon
        {
            get => _deviceIcon;
            set => SetProperty(ref _deviceIcon, value);
        }

        private USBBaseClass _deviceType;

        public USBBaseClass DeviceType
        {
            get => _deviceType;
            set => SetProperty(ref _deviceType, value);
        }

        private bool _isCheckedPortSwitch;

        public bool IsCheckedPortSwitch
        {
            get => _isCheckedPortSwitch;
            set
            {
                SetProperty(ref _isCheckedPortSwitch, value);
                // Runs after SetProperty on every assignment, whether or not the value changed and
                // whether it came from the user or from device data, so each set sends a command.
                ChangePortSwitchState(value);
            }
        }

        private string _deviceName;

        public string DeviceName
        {
            get => _deviceName;
            set => SetProperty(ref _deviceName, value);
        }

        private bool _isLocked;

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }

        private bool _isShowWarning;

        public bool IsShowWarning
        {
            get => _isShowWarning;
            set => SetProperty(ref _isShowWarning, value);
        }

        private bool _isShowLock;

        public bool IsShowLock
        {
            get => _isShowLock;
            set => SetProperty(ref _isShowLock, value);
        }

        private string _warningText;

        public string WarningText
        {
            get => _warningText;
            set => SetProperty(ref _warningText, value);
        }

        private bool _isShowPortWarning;

        public bool IsShowPortWarning
        {
            get => _isShowPortWarning;
            set => SetProperty(ref _isShowPortWarning, value);
        }

        /// <summary>
        /// Builds and sends the message on a thread-pool task so the setter does not wait on the
        /// pipe; true means host side. Any exception is caught and only its message is written to
        /// the monitor console. PortIndex is cast to uint, so it is expected to be non-negative.
        /// </summary>
        private void ChangePortSwitchState(bool value)
        {
            Task.Run(() =>
            {
                try
                {
                    var pipeMessage = new PipeMessageToGearSwitch_ChangePortSwitchState
                    {
                        IsHostSide = value,
                        PortIndex = (uint)PortIndex
                    };

                    OmenMonitorCommand.SendGearSwitchCommand(pipeMessage);
                }
                catch (Exception e)
                {
                    MonitorConsole.WriteLine(this.GetType().Name + ", $exception = " + e.Message);
                }
            }).ConfigureAwait(false);
        }
    }
}

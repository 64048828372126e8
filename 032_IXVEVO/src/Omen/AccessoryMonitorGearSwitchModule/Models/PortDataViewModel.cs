/*
 * Bindable description of one USB device: icon path, USB class, name and a connection flag, each
 * raising a change notification through Prism's SetProperty when the value differs. Unlike
 * PortData, it carries no port index and sends no command when a value changes.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Modules.WinUSBNet.Enums;
using Prism.Mvvm;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class PortDataViewModel : BindableBase
    {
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

        private bool _isConnected;

        public bool IsConnected
        {
            get => _isConnected;
            set => SetProperty(ref _isConnected, value);
        }

        private string _deviceName;

        public string DeviceName
        {
            get => _deviceName;
            set => SetProperty(ref _deviceName, value);
        }
    }
}

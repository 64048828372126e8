/*
 * Bindable state of one port row: its index, the port and device icons, the name and USB class of
 * the attached device, warning, lock, hot key, switch and online flags, a tooltip for mouse
 * devices, and two commands. Properties raise PropertyChanged through SetProperty when their
 * values change. The commands are not created here, so the code that builds a PortData must assign
 * them before the view can act on clicks.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Modules.WinUSBNet.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class PortData : BindableBase
    {
        private int _portIndex;
        private string _portIcon;
        private string _deviceIcon;
        private string _deviceName;
        /// <summary>
        /// Starts as UNDEFINED rather than the enum default, so a port with no reported device
        /// shows the UNDEFINED class.
        /// </summary>
        private USBBaseClass _deviceType = USBBaseClass.UNDEFINED;
        private bool _isShowWarning;
        private string _warningText;
        private bool _isCheckedPortSwitch;
        private bool _isLocked;
        private bool _isHotKeyEnabled;
        private bool _isShowPortWarning;
        private bool _isShowLock;

        public int PortIndex
        {
            get => _portIndex;
            set => SetProperty(ref _portIndex, value);
        }

        public string PortIcon
        {
            get => _portIcon;
            set => SetProperty(ref _portIcon, value);
        }

        public string DeviceIcon
        {
            get => _deviceIcon;
            set => SetProperty(ref _deviceIcon, value);
        }

        public string DeviceName
        {
            get => _deviceName;
            set => SetProperty(ref _deviceName, value);
        }

        public USBBaseClass DeviceType
        {
            get => _deviceType;
            set => SetProperty(ref _deviceType, value);
        }

        public bool IsShowWarning
        {
            get => _isShowWarning;
            set => SetProperty(ref _isShowWarning, value);
        }

        public string WarningText
        {
            get => _warningText;
            set => SetProperty(ref _warningText, value);
        }

        /// <summary>
        /// Each instance gets its own tooltip view model, built with the mouse warning text read
        /// from resources when the PortData is constructed.
        /// </summary>
        public TooltipControlViewModel MouseDeviceWarningTooltipVM { get; set; } = new TooltipControlViewModel(Properties.Resources.Text_MouseDeviceWarningTooltip);

        public bool IsCheckedPortSwitch
        {
            get => _isCheckedPortSwitch;
            set => SetProperty(ref _isCheckedPortSwitch, value);
        }

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }

        public bool IsHotKeyEnabled
        {
            get => _isHotKeyEnabled;
            set => SetProperty(ref _isHotKeyEnabled, value);
        }

        public bool IsShowPortWarning
        {
            get => _isShowPortWarning;
            set => SetProperty(ref _isShowPortWarning, value);
        }

        public bool IsShowLock
        {
            get => _isShowLock;
            set => SetProperty(ref _isShowLock, value);
        }

        /// <summary>
        /// Both commands take an object parameter and stay null until assigned, as plain
        /// auto-properties that raise no change notification when replaced.
        /// </summary>
        public DelegateCommand<object> PortSwitchCheckedCommand { get; set; }

        public DelegateCommand<object> LockMouseClickCommand { get; set; }

        /// <summary>
        /// Cleared when the gear switch is turned off.
        /// </summary>
        private bool _isOnline;
        public bool IsOnline
        {
            get => _isOnline;
            set => SetProperty(ref _isOnline, value);
        }
    }
}

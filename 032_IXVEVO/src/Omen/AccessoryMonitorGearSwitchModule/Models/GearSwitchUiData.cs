/*
 * Holds the gear switch state the page binds to: connection and enable flags, the file transfer,
 * mouse movement and hotkey switches, host and slave input device types, which side the global
 * switch and the mouse port are on, and PiP support. Each property stores its value through the
 * base class's SetProperty. The view model's event handlers fill these values from device reports.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    /// <summary>
    /// 跟UI绑定的设置
    /// SubModuleModel 的属性必须要加 [SettingName("")] 属性，否则判断Itme属性是否改变时会崩溃
    /// </summary>
    public class GearSwitchUiData : SettingDataBase
    {
        private bool _gearSwitchEnabled;

        /// <summary>
        /// The connection handler sets this to true when a status reports a connection, and leaves
        /// it as it was when a status reports a disconnect.
        /// </summary>
        public bool GearSwitchEnabled
        {
            get
            {
                return _gearSwitchEnabled;
            }
            set
            {
                SetProperty(ref _gearSwitchEnabled, value);
            }
        }

        private bool _isGearSwitchConnected;

        public bool IsGearSwitchConnected
        {
            get
            {
                return _isGearSwitchConnected;
            }
            set
            {
                SetProperty(ref _isGearSwitchConnected, value);
            }
        }

        private bool _fileTransferEnabled;

        public bool FileTransferEnabled
        {
            get => _fileTransferEnabled;
            set => SetProperty(ref _fileTransferEnabled, value);
        }

        private bool _mouseMovementEnabled;

        /// <summary>
        /// When true, port 1 is shown locked with its warning; when false, a mouse or keyboard
        /// found on any other port has its switch set to follow MousePortIsHostSide.
        /// </summary>
        public bool MouseMovementEnabled
        {
            get => _mouseMovementEnabled;
            set => SetProperty(ref _mouseMovementEnabled, value);
        }

        private bool _isHotKeyEnabled;

        public bool IsHotKeyEnabled
        {
            get => _isHotKeyEnabled;
            set => SetProperty(ref _isHotKeyEnabled, value);
        }

        private InputDeviceTypes _hostInputType;

        public InputDeviceTypes HostInputType
        {
            get => _hostInputType;
            set => SetProperty(ref _hostInputType, value);
        }

        private InputDeviceTypes _slaveInputType;

        public InputDeviceTypes SlaveInputType
        {
            get => _slaveInputType;
            set => SetProperty(ref _slaveInputType, value);
        }

        private bool _globalSwitchIsHostSide;

        public bool GlobalSwitchIsHostSide
        {
            get => _globalSwitchIsHostSide;
            set => SetProperty(ref _globalSwitchIsHostSide, value);
        }

        private bool _isGearSwitchPipSupported;

        /// <summary>
        /// Filled from the device report's PipModeSlaveInitStatus field.
        /// </summary>
        public bool IsGearSwitchPipSupported
        {
            get => _isGearSwitchPipSupported;
            set => SetProperty(ref _isGearSwitchPipSupported, value);
        }

        private bool _mousePortIsHostSide;

        public bool MousePortIsHostSide
        {
            get => _mousePortIsHostSide;
            set => SetProperty(ref _mousePortIsHostSide, value);
        }
    }
}

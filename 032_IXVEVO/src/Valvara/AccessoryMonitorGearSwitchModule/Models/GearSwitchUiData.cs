/*
 * Holds the bindable state of the gear switch page: whether the switch is on and connected, the
 * file transfer, mouse movement, hot key and PIP flags, the host and slave input sources, which
 * side owns the global switch and the mouse port, the inside port list, and a flag that disables
 * the controls. Each setter goes through Prism's SetProperty, which stores the value and raises
 * PropertyChanged only when the new value differs from the old one.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Prism.Mvvm;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class GearSwitchUiData : BindableBase
    {
        private bool _gearSwitchEnabled;
        private bool _fileTransferEnabled;
        private bool _mouseMovementEnabled;
        /// <summary>
        /// Starts true, unlike the other flags, so PIP counts as supported until something reports
        /// otherwise.
        /// </summary>
        private bool _isGearSwitchPipSupported = true;
        private bool _isHotKeyEnabled;
        /// <summary>
        /// Both input types start at default(InputSourceTypes) until the first value is assigned.
        /// </summary>
        private InputSourceTypes _hostInputType;
        private InputSourceTypes _slaveInputType;
        private bool _globalSwitchIsHostSide;
        private bool _mousePortIsHostSide;
        private InsidePortInfo[] _insidePorts;
        private bool _isGearSwitchConnected;

        public bool GearSwitchEnabled
        {
            get =>
                _gearSwitchEnabled;
            set =>
                SetProperty(ref _gearSwitchEnabled, value);
        }

        public bool FileTransferEnabled
        {
            get =>
                _fileTransferEnabled;
            set =>
                SetProperty(ref _fileTransferEnabled, value);
        }

        public bool MouseMovementEnabled
        {
            get =>
                _mouseMovementEnabled;
            set =>
                SetProperty(ref _mouseMovementEnabled, value);
        }

        public bool IsHotKeyEnabled
        {
            get =>
                _isHotKeyEnabled;
            set =>
                SetProperty(ref _isHotKeyEnabled, value);
        }

        public InputSourceTypes HostInputType
        {
            get =>
                _hostInputType;
            set =>
                SetProperty(ref _hostInputType, value);
        }

        public InputSourceTypes SlaveInputType
        {
            get =>
                _slaveInputType;
            set =>
                SetProperty(ref _slaveInputType, value);
        }

        public bool GlobalSwitchIsHostSide
        {
            get => _globalSwitchIsHostSide;
            set => SetProperty(ref _globalSwitchIsHostSide, value);
        }

        public bool MousePortIsHostSide
        {
            get => _mousePortIsHostSide;
            set => SetProperty(ref _mousePortIsHostSide, value);
        }

        /// <summary>
        /// SetProperty compares arrays by reference, so changing elements of the current array in
        /// place raises no notification; assign a new array to refresh bindings.
        /// </summary>
        public InsidePortInfo[] InsidePorts
        {
            get => _insidePorts;
            set => SetProperty(ref _insidePorts, value);
        }

        public bool IsGearSwitchConnected
        {
            get =>
                _isGearSwitchConnected;
            set =>
                SetProperty(ref _isGearSwitchConnected, value);
        }

        public bool IsGearSwitchPipSupported
        {
            get =>
                _isGearSwitchPipSupported;
            set =>
                SetProperty(ref _isGearSwitchPipSupported, value);
        }

        /// <summary>
        /// True while the monitor applies a gear switch change; the controls are disabled meanwhile.
        /// </summary>
        private bool _isUiFunctionDisable;
        public bool IsUiFunctionDisable
        {
            get => _isUiFunctionDisable;
            set => SetProperty(ref _isUiFunctionDisable, value);
        }
    }
}

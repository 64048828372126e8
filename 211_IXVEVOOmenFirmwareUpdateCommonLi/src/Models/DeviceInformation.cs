/*
 * Holds one device's firmware-update state as properties that UI bindings can observe: identity
 * (type, FID, HWID, names), update data (upgrade PID, digest, download URL, protocol, latest and
 * minimum versions) and live progress (state, progress value, error text). Nearly every setter
 * goes through Prism's SetProperty, which raises PropertyChanged only when the value actually
 * changes. IsUpdatable and IsConnectToUsbCableToUpdateMsgVisible combine several flags, and
 * DeviceInformationList reads them when it recomputes its list-wide button and message state.
 * Clone copies most values into a new instance.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using Prism.Mvvm;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Models
{
    public class DeviceInformation : BindableBase
    {
        private string _fid = "";
        IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType _type;
        
        HWID _hwid = new HWID();
        private string _externalName = "";
        private string _externalNameFromManifest = "";
        private bool _connected;
        /// <summary>
        /// Unlike most string fields here, this one, _digest and _downloadURL start as null rather
        /// than an empty string.
        /// </summary>
        private string _upgradePID;
        private string _digest;
        private string _downloadURL;
        /// <summary>
        /// Stays -1 until a protocol is assigned, so an unset protocol can be told apart from 0.
        /// </summary>
        private int _protocol = -1;
        private UpdatingState _deviceState = UpdatingState.None;
        private string _latestVersion = "";
        private string _currentVersion = "";
        /// <summary>
        /// Defaults to true, so a new instance counts as current: IsUpdatable returns false and the
        /// USB message stays hidden until a caller sets this to false.
        /// </summary>
        private bool _isLatestVersion = true;
        private bool _updating;
        private int _updatingProgressValue;
        private string _updatingErrorMsg = "";
        private bool _showUSBReminder;
        /// <summary>
        /// Defaults to true. A false value blocks IsUpdatable and is one of the conditions for the
        /// USB-cable message.
        /// </summary>
        private bool _isEnabled = true;
        private string _iconName = "";
        private string _externalNameResourceKey = "";
        private string _deviceType = "";
        private string _minimumFwVersion = "";
        private string _reservedKey = "";
        /// <summary>
        /// Kept as a string defaulting to "false", matching the string field of the same name in
        /// FirmwareRespPayload. Nothing in this class parses it.
        /// </summary>
        private string _disableUpdate = "false";
        private FirmwareUpdateType _updateType;
        private bool _criticalUpdate;//if the update is critical, need to show some hints for customer

        public IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }
        
        public string FID
        {
            get { return _fid; }
            set { SetProperty(ref _fid, value); }
        }

        public HWID Hwid
        {
            get { return _hwid; }
            set { SetProperty(ref _hwid, value); }
        }

        public string ExternalName
        {
            get { return _externalName; }
            set { SetProperty(ref _externalName, value); }
        }

        public string ExternalNameFromManifest
        {
            get { return _externalNameFromManifest; }
            set { SetProperty(ref _externalNameFromManifest, value); }
        }

        public bool Connected
        {
            get { return _connected; }
            set { SetProperty(ref _connected, value); }
        }

        public string UpgradePID
        {
            get { return _upgradePID; }
            set { SetProperty(ref _upgradePID, value); }
        }

        public string Digest
        {
            get { return _digest; }
            set { SetProperty(ref _digest, value); }
        }

        public string DownloadURL
        {
            get { return _downloadURL; }
            set { SetProperty(ref _downloadURL, value); }
        }

        public int Protocol
        {
            get { return _protocol; }
            set { SetProperty(ref _protocol, value); }
        }
        public UpdatingState DeviceState
        {
            get { return _deviceState; }
            set { SetProperty(ref _deviceState, value); }
        }

        public string LatestVersion
        {
            get { return _latestVersion; }
            set { SetProperty(ref _latestVersion, value); }
        }

        public string CurrentVersion
        {
            get { return _currentVersion; }
            set { SetProperty(ref _currentVersion, value); }
        }

        public bool IsLatestVersion
        {
            get { return _isLatestVersion; }
            set { SetProperty(ref _isLatestVersion, value); }
        }

        public bool Updating
        {
            get { return _updating; }
            set { SetProperty(ref _updating, value); }
        }

        public int UpdatingProgressValue
        {
            get { return _updatingProgressValue; }
            set { SetProperty(ref _updatingProgressValue, value); }
        }

        public string UpdatingErrorMsg
        {
            get { return _updatingErrorMsg; }
            set { SetProperty(ref _updatingErrorMsg, value); }
        }

        /// <summary>
        /// A plain auto-property, so setting it raises no PropertyChanged.
        /// DeviceInformationList.UpdateDeviceErrorMsg fills it with an en-us text alongside the
        /// localized UpdatingErrorMsg.
        /// </summary>
        public string MsgForGA { get; set; } = "";

        public bool ShowUSBReminder
        {
            get { return _showUSBReminder; }
            set { SetProperty(ref _showUSBReminder, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { if (value != _isEnabled) SetProperty(ref _isEnabled, value); }
        }

        /// <summary>
        /// Plain counters starting at 0 with no change notification. This class only carries them
        /// across in Clone.
        /// </summary>
        public long DurationOfReturningDeviceInfoFromLocal { get; set; } = 0L;

        public long DurationOfReturningDeviceInfoFromCloud { get; set; } = 0L;

        public string IconName
        {
            get { return _iconName; }
            set { SetProperty(ref _iconName, value); }
        }

        public string ExternalNameResourceKey
        {
            get { return _externalNameResourceKey; }
            set { SetProperty(ref _externalNameResourceKey, value); }
        }

        public string DeviceType
        {
            get { return _deviceType; }
            set { SetProperty(ref _deviceType, value); }
        }

        public string MinimumFwVersion
        {
            get { return _minimumFwVersion; }
            set { SetProperty(ref _minimumFwVersion, value); }
        }

        public string ReservedKey
        {
            get { return _reservedKey; }
            set { SetProperty(ref _reservedKey, value); }
        }

        public string DisableUpdate
        {
            get { return _disableUpdate; }
            set { SetProperty(ref _disableUpdate, value); }
        }

        public FirmwareUpdateType UpdateType
        {
            get { return _updateType; }
            set { SetProperty(ref _updateType, value); }
        }

        /// <summary>
        /// DeviceInformationList shows its critical-update message only while some device has this
        /// true and IsLatestVersion false.
        /// </summary>
        public bool CriticalUpdate
        {
            get { return _criticalUpdate; }
            set { SetProperty(ref _criticalUpdate, value); }
        }

        /// <summary>
        /// Builds the copy through the property setters. ExternalNameFromManifest, IconName,
        /// ExternalNameResourceKey and DeviceType are not in the initializer, so the clone keeps
        /// their field defaults of empty strings.
        /// </summary>
        public DeviceInformation Clone()
        {
            return new DeviceInformation()
            {
                Connected = Connected,
                CurrentVersion = CurrentVersion,
                DeviceState = DeviceState,
                Digest = Digest,
                DownloadURL = DownloadURL,
                DurationOfReturningDeviceInfoFromCloud = DurationOfReturningDeviceInfoFromCloud,
                DurationOfReturningDeviceInfoFromLocal = DurationOfReturningDeviceInfoFromLocal,
                ExternalName = ExternalName,
                Hwid = Hwid,
                FID = FID,
                ShowUSBReminder = ShowUSBReminder,
                IsEnabled = IsEnabled,
                IsLatestVersion = IsLatestVersion,
                LatestVersion = LatestVersion,
                MsgForGA = MsgForGA,
                Protocol = Protocol,
                Type = Type,
                Updating = Updating,
                UpdatingErrorMsg = UpdatingErrorMsg,
                UpdatingProgressValue = UpdatingProgressValue,
                UpgradePID = UpgradePID,
                DisableUpdate = DisableUpdate,
                MinimumFwVersion = MinimumFwVersion,
                ReservedKey = ReservedKey,
                UpdateType = UpdateType,
                CriticalUpdate = CriticalUpdate
            };
        }

        /// <summary>
        /// True only when an update is pending, none is running and the device is enabled. Example:
        /// IsLatestVersion false, Updating false and IsEnabled true gives true; the same device
        /// with Updating true gives false.
        /// </summary>
        public bool IsUpdatable()
        {
            return !IsLatestVersion && !Updating && IsEnabled;
        }

        /// <summary>
        /// True for a device that has a pending update but is disabled and has the USB reminder on.
        /// Example: IsEnabled false, ShowUSBReminder true and IsLatestVersion false gives true;
        /// with IsEnabled true it gives false.
        /// </summary>
        public bool IsConnectToUsbCableToUpdateMsgVisible()
        {
            return !IsEnabled && ShowUSBReminder && !IsLatestVersion;
        }
    }
}

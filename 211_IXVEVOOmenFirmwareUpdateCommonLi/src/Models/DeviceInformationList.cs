/*
 * Gathers the DeviceInformation entries offered for firmware update and derives list-wide UI flags
 * from them: whether the update-all and check-for-update buttons are enabled, whether every device
 * is current, and which warning messages show. Assigning a new DeviceInfoList raises
 * PropertyChanged, and the handler wired in the constructor turns that into a call to
 * UpdateFirmwareUIStatus. Changes made inside the existing list or to its items raise nothing
 * here, so UpdateFirmwareUIStatus has to be called directly after them. UpdateDeviceErrorMsg
 * writes a localized and an en-us error text onto one device and sets HasDeviceUpdatingFail from
 * the last error reported.
 */
using IXVEVO.Omen.FirmwareUpdateCommonLib.Properties;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Models
{
    public class DeviceInformationList : BindableBase
    {
        private bool _dividerShown;
        private bool _isAllDevicesUpdated;
        private bool _isUpdateAllBtnEnabled;
        private bool _isDonotTurnoffDeviceMsgVisible;
        private bool _isConnectToUsbCableToUpdateMsgVisible;
        private bool _isCriticalUpdateMsgVisible;
        private bool _hasDeviceUpdatingFail;
        private string _textFirmwareUpdateNeedsViaUsbCable;

        //need support firmware list
        private List<DeviceInformation> _deviceInfoList = new List<DeviceInformation>();

        /// <summary>
        /// These three lists are only stored and exposed here. UpdateFirmwareUIStatus reads
        /// DeviceInfoList alone.
        /// </summary>
        private List<DeviceInformation> _deviceListIsUpdatedVersion = new List<DeviceInformation>();
        private List<DeviceInformation> _deviceListIsNotUpdatedVersion = new List<DeviceInformation>();
        private List<DeviceInformation> _deviceInfosOnCloud = new List<DeviceInformation>();
        /// <summary>
        /// Starts true, unlike the other flags, so check-for-update is enabled before the first
        /// status pass. An empty device list turns it off.
        /// </summary>
        private bool _isCheckforUpdateBtnEnabled = true;

        public DeviceInformationList()
        {
            // Listens to its own PropertyChanged so that replacing DeviceInfoList recomputes every
            // UI flag.
            this.PropertyChanged += DeviceInformationList_PropertyChanged;
        }

        public List<DeviceInformation> DeviceInfoList
        {
            get { return _deviceInfoList; }
            set
            {
                // SetProperty compares lists by reference, so assigning the same list instance
                // again raises nothing and skips the recompute.
                SetProperty(ref _deviceInfoList, value);
            }
        }

        public List<DeviceInformation> DeviceListIsUpdatedVersion
        {
            get { return _deviceListIsUpdatedVersion; }
            set { SetProperty(ref _deviceListIsUpdatedVersion, value); }
        }

        public List<DeviceInformation> DeviceListIsNotUpdatedVersion
        {
            get { return _deviceListIsNotUpdatedVersion; }
            set { SetProperty(ref _deviceListIsNotUpdatedVersion, value); }
        }

        public bool DividerShown
        {
            get => _dividerShown;
            set
            {
                if (_dividerShown != value)
                {
                    SetProperty(ref _dividerShown, value);
                }
            }
        }

        public List<DeviceInformation> DeviceInfosOnCloud
        {
            get { return _deviceInfosOnCloud; }
            set { SetProperty(ref _deviceInfosOnCloud, value); }
        }

        public bool IsAllDevicesUpdated
        {
            get { return _isAllDevicesUpdated; }
            set { SetProperty(ref _isAllDevicesUpdated, value); }
        }

        public bool IsUpdateAllBtnEnabled
        {
            get { return _isUpdateAllBtnEnabled; }
            set
            {
                if (value != _isUpdateAllBtnEnabled)
                    SetProperty(ref _isUpdateAllBtnEnabled, value);
            }
        }

        public bool IsDonotTurnoffDeviceMsgVisible
        {
            get { return _isDonotTurnoffDeviceMsgVisible; }
            set
            {
                if (value != _isDonotTurnoffDeviceMsgVisible)
                    SetProperty(ref _isDonotTurnoffDeviceMsgVisible, value);
            }
        }

        public bool IsConnectToUsbCableToUpdateMsgVisible
        {
            get { return _isConnectToUsbCableToUpdateMsgVisible; }
            set
            {
                if (value != _isConnectToUsbCableToUpdateMsgVisible)
                    SetProperty(ref _isConnectToUsbCableToUpdateMsgVisible, value);
                // Runs on every true assignment, even when the flag was already true, so the text
                // is rebuilt from the current list on each status pass.
                if (value)
                {
                    // Fallback name used when no device has ShowUSBReminder set.
                    string deviceName = "OMEN PHOTON";
                    // Takes the first device with ShowUSBReminder set, without checking IsEnabled
                    // or IsLatestVersion.
                    foreach (var info in DeviceInfoList)
                    {
                        if (info.ShowUSBReminder)
                        {
                            deviceName = info.ExternalName;
                            break;
                        }
                    }
                    // The device name is passed as format argument 0. A false assignment leaves
                    // the previous text unchanged.
                    TextFirmwareUpdateNeedsViaUsbCable = string.Format(Resources.Text_McCreeNeedCableConnectToUpdate, deviceName);
                }
            }
        }

        public bool IsCriticalUpdateMsgVisible
        {
            get { return _isCriticalUpdateMsgVisible; }
            set
            {
                if(value != _isCriticalUpdateMsgVisible)
                    SetProperty(ref _isCriticalUpdateMsgVisible, value);
            }
        }

        public bool IsCheckforUpdateBtnEnabled
        {
            get { return _isCheckforUpdateBtnEnabled; }
            set
            {
                if (value != _isCheckforUpdateBtnEnabled)
                    SetProperty(ref _isCheckforUpdateBtnEnabled, value);
            }
        }

        public bool HasDeviceUpdatingFail
        {
            get { return _hasDeviceUpdatingFail; }
            set
            {
                if (value != _hasDeviceUpdatingFail)
                    SetProperty(ref _hasDeviceUpdatingFail, value);
            }
        }

        public string TextFirmwareUpdateNeedsViaUsbCable
        {
            get { return _textFirmwareUpdateNeedsViaUsbCable; }
            set
            {
                if (value != _textFirmwareUpdateNeedsViaUsbCable)
                    SetProperty(ref _textFirmwareUpdateNeedsViaUsbCable, value);
            }
        }

        private void DeviceInformationList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a DeviceInfoList change triggers a recompute. The flags that
            // UpdateFirmwareUIStatus sets have other names, so the handler does not re-enter
            // itself.
            if (sender != null && e.PropertyName == "DeviceInfoList")
            {
                UpdateFirmwareUIStatus();
            }
        }

        /// <summary>
        /// Only when this function is called, can UpdateAllDevices, CheckForUpdate buttons be enabled.
        /// </summary>
        public void UpdateFirmwareUIStatus()
        {
            // Works on a copy, so the loops below iterate a snapshot rather than the live
            // DeviceInfoList.
            List<DeviceInformation> deviceInfoListTemp = new List<DeviceInformation>(DeviceInfoList);
            bool isUpdateAllBtnEnabled = false;
            bool isCheckforUpdateBtnEnabled = true;
            bool isAllDevicesUpdated = true;
            bool isDonotTurnoffDeviceMsgVisible = false;
            bool isConnectToUsbCableToUpdateMsgVisible = false;

            if (deviceInfoListTemp != null && deviceInfoListTemp.Count > 0)
            {
                //update update all button
                foreach (var info in deviceInfoListTemp)
                {
                    // One updatable device is enough to enable update-all, so the loop stops at
                    // the first match.
                    if (info.IsUpdatable())
                    {
                        isUpdateAllBtnEnabled = true;
                        break;
                    }
                }
                //update tip message info
                foreach (var info in deviceInfoListTemp)
                {
                    // This loop has no break because its three flags can come from different
                    // devices, so every entry must be visited.
                    if (!info.IsLatestVersion)
                    {
                        isAllDevicesUpdated = false;
                    }
                    // Because of the else, a device that shows the USB message never counts toward
                    // the don't-turn-off message. Example: device A is disabled, has the reminder
                    // on, is not current and is Updating, and it sets only the USB flag; an
                    // enabled device B with Updating true sets the don't-turn-off flag.
                    if (info.IsConnectToUsbCableToUpdateMsgVisible())
                    {
                        //handle IsConnectToUsbCableToUpdateMsgVisible
                        isConnectToUsbCableToUpdateMsgVisible = true;
                    }
                    else if (info.Updating)
                    {
                        //handle IsDonotTurnoffDeviceMsgVisible
                        isDonotTurnoffDeviceMsgVisible = true;
                    }
                }
            }
            else
            {
                // With no devices there is nothing to check or update, so check-for-update is
                // disabled and the list does not count as all updated.
                isCheckforUpdateBtnEnabled = false;
                isAllDevicesUpdated = false;
            }

            // The flags are assigned only after the scan, and each setter notifies only on a
            // change. The USB flag's setter reads DeviceInfoList, which is final at this point.
            IsCheckforUpdateBtnEnabled = isCheckforUpdateBtnEnabled;//update Checkfor btn
            IsAllDevicesUpdated = isAllDevicesUpdated;//update isAllDevicesUpdated
            IsUpdateAllBtnEnabled = isUpdateAllBtnEnabled;// update Button
            IsConnectToUsbCableToUpdateMsgVisible = isConnectToUsbCableToUpdateMsgVisible;
            // Shows the critical message when any device has a pending update marked critical. Any
            // over an empty list gives false.
            IsCriticalUpdateMsgVisible = deviceInfoListTemp.Any(x => !x.IsLatestVersion && x.CriticalUpdate);
            IsDonotTurnoffDeviceMsgVisible = isDonotTurnoffDeviceMsgVisible;
        }

        public void UpdateDeviceErrorMsg(DeviceInformation deviceinfo, ErrorType errorType)
        {
            // A null device leaves both the device and HasDeviceUpdatingFail untouched.
            if (deviceinfo != null)
            {
                // Uses the same resource base name as the Resources class to fetch the en-us text
                // for MsgForGA, while UpdatingErrorMsg uses whatever culture the Resources
                // accessors apply.
                var resourceManager = new ResourceManager(
                    "IXVEVO.Omen.FirmwareUpdateCommonLib.Properties.Resources",
                    Assembly.GetExecutingAssembly());
                var enCulture = new CultureInfo("en-us");

                switch (errorType)
                {
                    case ErrorType.CommonError:
                        {
                            deviceinfo.UpdatingErrorMsg = Resources.Text_CommonErrorMsg;
                            deviceinfo.MsgForGA = resourceManager.GetString(nameof(Resources.Text_CommonErrorMsg), enCulture);
                            break;
                        }
                    case ErrorType.InValidFwFile:
                        {
                            deviceinfo.UpdatingErrorMsg = Resources.Text_IncorrectFile;
                            deviceinfo.MsgForGA = resourceManager.GetString(nameof(Resources.Text_IncorrectFile), enCulture);
                            break;
                        }
                    case ErrorType.NoInternetAvaiable:
                        {
                            deviceinfo.UpdatingErrorMsg = Resources.Text_NoNetworkConnection;
                            deviceinfo.MsgForGA = resourceManager.GetString(nameof(Resources.Text_NoNetworkConnection), enCulture);
                            break;
                        }
                    case ErrorType.DownloadingFail:
                        {
                            deviceinfo.UpdatingErrorMsg = Resources.Text_DownloadFailMsg;
                            deviceinfo.MsgForGA = resourceManager.GetString(nameof(Resources.Text_DownloadFailMsg), enCulture);
                            break;
                        }
                    // Shows the same text as a download failure, so a timeout is told apart from a
                    // failure only by its fixed English MsgForGA.
                    case ErrorType.DownloadingTimeout:
                        {
                            deviceinfo.UpdatingErrorMsg = Resources.Text_DownloadFailMsg;
                            deviceinfo.MsgForGA = @"Downloading cancelled caused by timeout";
                            break;
                        }
                    // None clears both texts, so the device shows no error.
                    case ErrorType.None:
                        {
                            deviceinfo.UpdatingErrorMsg = "";
                            deviceinfo.MsgForGA = deviceinfo.UpdatingErrorMsg;
                            break;
                        }
                    // Any value not listed above, such as a cast integer, falls back to the common
                    // error text.
                    default:
                        {
                            deviceinfo.UpdatingErrorMsg = Resources.Text_CommonErrorMsg;
                            deviceinfo.MsgForGA = resourceManager.GetString(nameof(Resources.Text_CommonErrorMsg), enCulture);
                            break;
                        }
                }

                // The flag covers the whole list but follows the last call. A None for one device
                // clears it even while another device still holds an earlier error.
                if (errorType == ErrorType.None)
                {
                    HasDeviceUpdatingFail = false;
                }
                else
                {
                    HasDeviceUpdatingFail = true;
                }
            }
        }
    }
}

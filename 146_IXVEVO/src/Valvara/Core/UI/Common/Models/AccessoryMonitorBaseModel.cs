/*
 * Base model for one accessory display product. It takes that product's connected display handles
 * from AccessoryDisplayHelper and picks the current one by _displayIndex. VCP reads and writes,
 * profile and registry saves, the identification popup and firmware-update checks all go to that
 * display. The constructor must set the product first, because GetHandleList switches on it; it
 * then creates one profile storage per connected handle. After ApplyToAll(true), writes made
 * without an explicit handle go to every handle of the product, and saves go to all of its
 * profiles. The async VCP helpers wait through the virtual TaskDelay first, so a derived model can
 * change that pacing.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    ///// <summary>
    ///// The AccessoryMonitorBaseModel class.
    ///// </summary>
    public class AccessoryMonitorBaseModel : IAccessoryMonitorBaseModel
    {
        /// <summary>
        /// Default delay in milliseconds that SetPowerModeToPerformance passes on when the caller
        /// gives none.
        /// </summary>
        private const int _delayTime = 80;
        /// <summary>
        /// Position of the current display in GetHandleList; GetConnectedDisplay returns null when
        /// it is at or past the end of that list.
        /// </summary>
        protected int _displayIndex;
        /// <summary>
        /// When true, writes without an explicit handle and profile or registry saves target every
        /// display of the product instead of only the current one.
        /// </summary>
        protected bool _isAppliedToAll;
        /// <summary>
        /// Chooses which helper list GetHandleList returns; UNKNOWN matches no case there and so
        /// yields an empty list.
        /// </summary>
        protected DisplayProductEnum _displayProduct = DisplayProductEnum.UNKNOWN;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, [MarshalAs(UnmanagedType.Bool)] bool bRepaint);

        ///// <summary>
        ///// Initializes a new instance of the AccessoryMonitorBaseModel class.
        ///// </summary>
        public AccessoryMonitorBaseModel(DisplayProductEnum displayProduct)
        {
            // Must be assigned before GetHandleList is called on the next line, because that
            // method switches on this field.
            _displayProduct = displayProduct;
            var handleList = this.GetHandleList();
            foreach (var handle in handleList)
            {
                // The storage name is the product name followed by the display's serial number,
                // e.g. Jawa with serial ABC1 gives JawaABC1. This is the same form
                // GetProfileRootName builds when saving.
                MonitorStorageHelper.CreateProfileStorage(_displayProduct.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(handle));
            }
            // Created once per model; CheckFWUpdateAvailable depends on it being set here.
            DisplayFirmwareUpdate = new DisplayFirmwareUpdateHelper(_displayProduct);
        }

        /// <summary>
        /// Capability flags with base defaults that derived models override. Of these, only
        /// ProfileSupport is read in this class, where it gates SaveProfileData.
        /// </summary>
        public virtual bool NeedCheckOSDStatus
        {
            get { return false; }
        }

        public virtual bool NeedCheckPowerModeStatus
        {
            get { return false; }
        }

        public virtual bool ProfileSupport
        {
            get { return true; }
        }

        public virtual bool NeedCheckFWUpdateAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// This is the Display Firmware Update model.
        /// </summary>
        public DisplayFirmwareUpdateHelper DisplayFirmwareUpdate { get; set; }

        /// <summary>
        /// Set Display index.
        /// </summary>
        /// <param name="index"></param>
        public void SetDisplayIndex(int index)
        {
            // No range check here; GetConnectedDisplay checks the index against the current handle
            // list each time it is used.
            _displayIndex = index;
        }

        /// <summary>
        /// Whether applied to all during product ID set.
        /// </summary>
        /// <param name="isAppliedToAll"></param>
        public void ApplyToAll(bool isAppliedToAll)
        {
            _isAppliedToAll = isAppliedToAll;
        }

        /// <summary>
        /// Runs on the UI dispatcher and shows the identification popup for the current display.
        /// Because it is async void, callers cannot await it or see its exceptions.
        /// </summary>
        public virtual async void DeviceNotification()
        {
            #region show Identification dialog
            int retry = 0;
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                // Waits while another identification window is still open, 1 s per retry and at
                // most 3 retries, so about 3 s at the longest before showing anyway.
                while (System.Windows.Application.Current.Windows.OfType<MonitorIdentificationControl>().Count() != 0 && retry < 3)
                {
                    retry++;
                    await Task.Delay(1000); 
                }
                // Uses the current display's handle, so _displayIndex must point inside the handle
                // list when this runs.
                var identifyWindow = new MonitorIdentificationControl(this.GetConnectedDisplay().Value){Width = 188, Height = 188};
                identifyWindow.Show();
                await Task.Delay(2000);
                // The window is closed by the fade animation's Completed handler, not at this
                // point.
                FadeOutCloseWindow(identifyWindow);
            });
            #endregion
        }

        /// <summary>
        /// Animates opacity from its current value to 0 over 0.3 s and closes the window only once
        /// the animation has completed.
        /// </summary>
        private void FadeOutCloseWindow(Window window)
        {
            var animation = new DoubleAnimation(0, TimeSpan.FromSeconds(0.3));
            animation.Completed += (_, __) => window.Close();
            window.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        /// <summary>
        /// Maps the product to the matching connected-handle list on
        /// AccessoryDisplayHelper.Instance. A product with no case here gets the empty list created
        /// on the first line. The constructor, GetConnectedDisplay and SetVCPValueToAllDevices all
        /// read handles through this method.
        /// </summary>
        public List<IntPtr> GetHandleList()
        {
            List<IntPtr> list = new List<IntPtr>();

            switch (_displayProduct)
            {
                case DisplayProductEnum.Kimura_DP:
                    list = AccessoryDisplayHelper.Instance.ConnectedKimura_DP;
                    break;
                case DisplayProductEnum.Turbulence:
                    list = AccessoryDisplayHelper.Instance.ConnectedTurbulence;
                    break;
                case DisplayProductEnum.Jawa:
                    list = AccessoryDisplayHelper.Instance.ConnectedJawa;
                    break;
                case DisplayProductEnum.Ewok:
                    list = AccessoryDisplayHelper.Instance.ConnectedEwok;
                    break;
                case DisplayProductEnum.Cirrus:
                    list = AccessoryDisplayHelper.Instance.ConnectedCirrus;
                    break;
                case DisplayProductEnum.Rath:
                    list = AccessoryDisplayHelper.Instance.ConnectedRath;
                    break;
                case DisplayProductEnum.Hypno:
                    list = AccessoryDisplayHelper.Instance.ConnectedHypno;
                    break;
                case DisplayProductEnum.Redd:
                    list = AccessoryDisplayHelper.Instance.ConnectedRedd;
                    break;
                case DisplayProductEnum.Nook:
                    list = AccessoryDisplayHelper.Instance.ConnectedNook;
                    break;
                case DisplayProductEnum.KKSlider:
                    list = AccessoryDisplayHelper.Instance.ConnectedKKSlider;
                    break;
                case DisplayProductEnum.Gulliver:
                    list = AccessoryDisplayHelper.Instance.ConnectedGulliver;
                    break;
                case DisplayProductEnum.Isabelle:
                    list = AccessoryDisplayHelper.Instance.ConnectedIsabelle;
                    break;
                case DisplayProductEnum.Blathers:
                    list = AccessoryDisplayHelper.Instance.ConnectedBlathers;
                    break;
                case DisplayProductEnum.Resetti:
                    list = AccessoryDisplayHelper.Instance.ConnectedResetti;
                    break;
                case DisplayProductEnum.Jynx:
                    list = AccessoryDisplayHelper.Instance.ConnectedJynx;
                    break;
                case DisplayProductEnum.Mew:
                    list = AccessoryDisplayHelper.Instance.ConnectedMew;
                    break;
                case DisplayProductEnum.Raiden:
                    list = AccessoryDisplayHelper.Instance.ConnectedRaiden;
                    break;
                case DisplayProductEnum.Spyro:
                    list = AccessoryDisplayHelper.Instance.ConnectedSpyro;
                    break;
                case DisplayProductEnum.PaRappa:
                    list = AccessoryDisplayHelper.Instance.ConnectedPaRappa;
                    break;
                case DisplayProductEnum.Ratchet:
                    list = AccessoryDisplayHelper.Instance.ConnectedRatchet;
                    break;
                case DisplayProductEnum.Clank:
                    list = AccessoryDisplayHelper.Instance.ConnectedClank;
                    break;
                case DisplayProductEnum.Drake:
                    list = AccessoryDisplayHelper.Instance.ConnectedDrake;
                    break;
                case DisplayProductEnum.Crash:
                    list = AccessoryDisplayHelper.Instance.ConnectedCrash;
                    break;
                case DisplayProductEnum.Spike:
                    list = AccessoryDisplayHelper.Instance.ConnectedSpike;
                    break;
                case DisplayProductEnum.Sly:
                    list = AccessoryDisplayHelper.Instance.ConnectedSly;
                    break;
                case DisplayProductEnum.MegaDrive:
                    list = AccessoryDisplayHelper.Instance.ConnectedMegaDrive;
                    break;
                case DisplayProductEnum.Sackboy:
                    list = AccessoryDisplayHelper.Instance.ConnectedSackboy;
                    break;
            }
            return list;
        }

        /// <summary>
        /// Returns the handle at _displayIndex. When the list is empty or the index is past its
        /// end, it logs and returns null; e.g. two handles with index 2 gives null.
        /// </summary>
        protected virtual System.IntPtr? GetConnectedDisplay()
        {
            var list = this.GetHandleList();

            if (list.Count == 0 || _displayIndex >= list.Count)
            {
                this.LogError(_displayProduct.ToString() + " GetConnectedDisplay Error");
                return null;
            }

            return list[_displayIndex];
        }

        /// <summary>
        /// Does nothing when ProfileSupport is false. For one display it writes under the
        /// product-plus-serial root, and with saveGlobal also the global registry value. With
        /// apply-to-all it writes to every profile keyed by the product name alone, and saveGlobal
        /// is not used.
        /// </summary>
        public virtual void SaveProfileData(string subKey, string key, object value, bool saveGlobal = false)
        {
            if (ProfileSupport == false)
                return;

            if (_isAppliedToAll == false)
            {
                MonitorStorageHelper.SetProfileValue(subKey, key, value, GetProfileRootName( _displayProduct));
                if (saveGlobal == true)
                    MonitorStorageHelper.SetGlobalValueToREG(subKey, key, value, GetProfileRootName(_displayProduct));
            }
            else
                MonitorStorageHelper.SetProfileValueToAll(subKey, key, value, _displayProduct.ToString());
        }

        /// <summary>
        /// Same single-or-all split as SaveProfileData, but without the ProfileSupport check.
        /// </summary>
        public virtual void SaveRegistryData(string key, object value)
        {
            if (_isAppliedToAll == false)
                MonitorStorageHelper.SetRegistryValue(key, value, GetProfileRootName(_displayProduct));
            else
                MonitorStorageHelper.SetRegistryValueToAll(key, value, _displayProduct.ToString());
        }

        /// <summary>
        /// The prefix comes from the product argument, but the serial always comes from the current
        /// display. When no display resolves, the serial is looked up for IntPtr.Zero.
        /// </summary>
        public string GetProfileRootName(DisplayProductEnum product)
        {
            var sn = AccessoryDisplayHelper.Instance.GetSerialNumber(GetConnectedDisplay().GetValueOrDefault());
            return product.ToString() + sn;
        }

        /// <summary>
        /// Reads VCP code 0x10 from the given handle, or from the current display when none is
        /// given. A null result, which includes a value that is not a uint, counts as the OSD being
        /// open, and so does 0xAAAA.
        /// </summary>
        public bool IsOSDOpen(IntPtr? handle = null)
        {
            var vcpValue = MonitorVCPConfiguration.GetVCPValue(handle == null ? GetConnectedDisplay() : handle, 0x10) as uint?;
            if (vcpValue == null || vcpValue ==  0xAAAA)
                return true;
            return false;
        }

        /// <summary>
        /// First waits 50 ms while resolving the handle, then passes the delay, 80 ms by default,
        /// on to MonitorVCPConfiguration.
        /// </summary>
        public virtual async Task SetPowerModeToPerformance(IntPtr? handle = null, int delayTime = _delayTime)
        {
            var handleValue = await GetTargetDisplayHandle(handle);
            await MonitorVCPConfiguration.SetPowerModeToPerformance(handleValue, delayTime);
        }

        /// <summary>
        /// A null status from MonitorVCPConfiguration is reported as false.
        /// </summary>
        public virtual bool GetPowerModeIsPerformance(IntPtr? handle = null)
        {
            var bStatus = MonitorVCPConfiguration.GetPowerModeIsPerformance(handle == null ? GetConnectedDisplay() : handle);
            return bStatus ?? false;
        }

        /// <summary>
        /// With apply-to-all on, a call without an explicit handle writes to every display of the
        /// product. An explicit handle always targets only that display.
        /// </summary>
        protected virtual NtStatus SetVCPValue(uint code, uint data, IntPtr? handle = null)
        {
            if (_isAppliedToAll == true && handle == null)
                return SetVCPValueToAllDevices(code, data);

            return MonitorVCPConfiguration.SetVCPValue(handle == null ? GetConnectedDisplay() : handle, code, data);
        }

        /// <summary>
        /// Waits 50 ms through TaskDelay before reading, just as SetVCPValueAsync waits before
        /// writing.
        /// </summary>
        protected virtual async Task<object> GetVCPValueAsync(uint code, IntPtr? handle = null)
        {
            await TaskDelay(50);
            return MonitorVCPConfiguration.GetVCPValue(handle == null ? GetConnectedDisplay() : handle, code);
        }

        protected async Task<NtStatus> SetVCPValueAsync(uint code, uint data, IntPtr? handle = null)
        {
            await TaskDelay(50);
            return SetVCPValue(code, data, handle);
        }

        /// <summary>
        /// Writes in handle-list order and returns the first status that is not success, so later
        /// displays are left unwritten. An empty list returns STATUS_SUCCESS.
        /// </summary>
        protected NtStatus SetVCPValueToAllDevices(uint code, uint data)
        {
            var handleList = this.GetHandleList();
            foreach (var handle in handleList)
            {
                var status = MonitorVCPConfiguration.SetVCPValue(handle, code, data);
                if(status != NtStatus.STATUS_SUCCESS)
                    return status;
            }
            return NtStatus.STATUS_SUCCESS;
        }

        /// <summary>
        /// Virtual so that derived models can change the waits used by the async helpers.
        /// </summary>
        public virtual async Task TaskDelay(int time)
        {
            await Task.Delay(time);
        }

        /// <summary>
        /// Waits 50 ms, then returns the given handle. When none is given it returns the current
        /// display, which may be null.
        /// </summary>
        public virtual async Task<IntPtr?> GetTargetDisplayHandle(IntPtr? handle = null)
        {
            await TaskDelay(50);
            return handle == null ? GetConnectedDisplay() : handle;
        }

        /// <summary>
        /// True when the current display reports a serial number that is not empty.
        /// </summary>
        public virtual bool CheckSerialNumberExist()
        {
            return AccessoryDisplayHelper.Instance.GetSerialNumber(GetConnectedDisplay().GetValueOrDefault()) != string.Empty ? true : false;
        }

        /// <summary>
        /// Looks up the current display's serial number and asks DisplayFirmwareUpdate, created in
        /// the constructor, whether newer firmware exists for it.
        /// </summary>
        public bool CheckFWUpdateAvailable()
        {
            var serialNumber = AccessoryDisplayHelper.Instance.GetSerialNumber(GetConnectedDisplay().GetValueOrDefault());
            return DisplayFirmwareUpdate.GetNewFirmwareAvailable(serialNumber);
        }
    }
}

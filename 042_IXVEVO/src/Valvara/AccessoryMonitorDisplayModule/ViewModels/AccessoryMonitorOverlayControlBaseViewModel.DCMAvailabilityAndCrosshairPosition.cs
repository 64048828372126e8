/*
 * Works out whether IsDCMAvailable holds, applies a new crosshair position, and loads per-product
 * crosshair defaults for this overlay view model. CrosshairPositionChanged stores the position in
 * _appliedDataInfo, sends it to the device, then saves the profile. GetInitialParameter fills the
 * color list, default configuration and move support from the display product.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Regions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        #region IsDCMAvailable
        /// <summary>
        /// IsDCMAvailable is only set inside the loop, so with duplicates but no other handle it
        /// keeps its previous value.
        /// </summary>
        protected void CheckDCMAvailable()
        {
            if (!AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
            {
                IsDCMAvailable = true;
            }
            else
            {
                var ports = this._model.GetHandleList();
                for (int i = 0; i < ports.Count; i++)
                {
                    // Other devices of the same product are checked; this device's own index is
                    // skipped.
                    if (i != _deviceIndex)
                    {
                        // The stored overlay configuration is keyed by the product name joined
                        // with that port's serial number.
                        var config = this._model.GetOverlayConfiguration(_displayProduct.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(ports[i]));

                        // It becomes false once another same-product device has the dynamic
                        // crosshair enabled and the overlay not off, and the loop then stops.
                        IsDCMAvailable = !config.DynamicCrosshairEnable || config.CrosshairOverlayStatus == OnOffSwitch.Off;
                        if (!IsDCMAvailable)
                        {
                            return;
                        }
                    }
                }

            }
        }
        #endregion

        #region Crosshair Postion

        public void CrosshairPositionChanged(int position_X, int position_Y)
        {
            // While the OSD is open, the view is reset to the applied values and nothing is sent.
            if (CheckIsOSDOpen())
            {
                RefreshSetting(this._appliedDataInfo);
                return;
            }
            LoadingStyleChange(true);
            this._appliedDataInfo.Position_X = position_X;
            this._appliedDataInfo.Position_Y = position_Y;
            // Wait blocks here, so the dynamic crosshair reset and the save run only after the
            // position action finishes.
            Task.Run(async () =>
            {
                await CreateCrosshairPositionAction(position_X, position_Y)();
            }).Wait();
            if (this._model.DynamicCrosshairSupport && this.DynamicCrosshairEnabled)
            {
                this._model.ResetDynamicCrosshair();
            }

            SaveDataToProfile(true, false);
            LoadingStyleChange(false);
        }
        #endregion
        protected void GetInitialParameter(DisplayProductEnum displayProduct)
        {
            this._colorList = AccessoryMonitorDefaultConfigHelper.CrosshairColorList(displayProduct);
            this._defaultConfiguration = AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(displayProduct);
            // The dimension is read only once, so later calls with another product keep the first
            // value.
            if (this._crosshairDimension == null)
            {
                this._crosshairDimension = Models.AccessoryMonitorDisplayHelper.GetCrosshairDimension(displayProduct);
            }

            this._isCrosshairCanMove = AccessoryMonitorDefaultConfigHelper.CrosshairMoveSupportCheck(displayProduct);
        }

    }
}

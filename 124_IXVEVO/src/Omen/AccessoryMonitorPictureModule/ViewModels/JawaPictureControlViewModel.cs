/*
 * A picture-control view model for an accessory monitor that reuses the Turbulence behaviour,
 * reports no discard/apply button support, and checks the OSD state after common button actions
 * when the model asks for it. On a profile switch, it first shows the loading style. When the
 * switch finishes, it resets the display selection if duplicate devices are present and reloads
 * the picture data from the model.
 */
using IXVEVO.Omen.Core;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Features.Services.Profiles;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class JawaPictureControlViewModel : TurbulencePictureControlViewModel
    {
        public override bool SupportDiscardChangeAndApplyButton => false;
        public JawaPictureControlViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {
        }

        #region For YT3 - Accessory Monitor Picture Module

        protected override async Task CommonButtonClick(string obj)
        {
            // The base handler runs first, so the OSD check sees the state after the button's own
            // work.
            await base.CommonButtonClick(obj);

            //User Check if the OSD is open, which may effect operations on this model.
            if (_model.NeedCheckOSDStatus)
            {
                //[Instantiate Using] No additional parameters are needed when initializing the use of this feature. Default value: none
                CheckIsOSDOpen();
            }
        }

        #endregion
        #region Profile change
        protected override void OnProfileChanged()
        {
            this.LogInfo($"----------[JAWA_PICTURE] OnProfileChanged----------");
            // BeginInvoke queues the loading style change on the WPF UI thread and returns without
            // waiting.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadingStyleChange(true);
            }));
        }

        protected override void OnProfileChangedFinish()
        {
            this.LogInfo($"----------[JAWA_PICTURE] OnProfileChangedFinish----------");
            // Nothing is reloaded when the view is inactive or the model lacks profile support.
            if (IsActive && _model.ProfileSupport)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    //Switching profile will cause the display number of display changed.
                    if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
                    {
                        // The selection falls back to the first display and apply-to-all is
                        // cleared, since the display numbering may have changed.
                        _deviceIndex = 0;
                        _isAppliedToAll = false;
                        _model.SetDisplayIndex(_deviceIndex);
                        DeviceSelectionVisible = false;
                        DeviceSelectionComboBox = GetDisplaySelectionComboBox();
                        DeviceSelectionVisible = true;

                        _model.DeviceNotification();
                    }
                    
                    PictureModes appliedModes = await _model.GetCurrentData();
                    // Applied and current data start out equal, so no edit is pending after the
                    // reload.
                    _appliedData = _currentData = appliedModes;
                    var enhanceLevel = await _model.GetHPEnhanceLevel();
                    // The freshly read modes and HP enhance level drive the UI refresh together.
                    RefreshSetting(_appliedData, enhanceLevel);
                }));
            }
        }
        #endregion
    }
}

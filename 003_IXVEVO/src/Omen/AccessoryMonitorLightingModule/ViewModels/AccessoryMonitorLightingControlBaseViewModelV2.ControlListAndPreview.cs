/*
 * Keeps a monitor lighting view model in step with the device model and drives what the lighting
 * screen shows. GetLastLightingInfo reads the current display lighting for every zone key in
 * LightingInfoDataSet. For each zone it records that lighting under its mode, marks the mode as
 * applied and refreshes the previews. It then returns this view model's own applied info. The
 * remaining members map each display product to lighting-control names per mode, choose zone
 * button styles, animate the preview brush and build the zone combo box. A callback can also queue
 * a loading-style change on the UI thread.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
    {
        /// <summary>
        /// Loop trough different lighting zone to assign each zone's lighting info and store in a Dictionary
        /// </summary>
        protected virtual AccessoryMonitorLightingInfo GetLastLightingInfo()
        {
            foreach (var key in LightingInfoDataSet.Keys)
            {
                // The model supplies the zone's current lighting, and its Mode decides which slot
                // of the zone's AppliedLightingInfo is overwritten. Slots for other modes keep
                // what they held before.
                var tempInfo = _model.GetDisplayLightingInfo(key);
                LightingInfoDataSet[key].AppliedLightingInfo[tempInfo.Mode] = tempInfo.Clone() as AccessoryMonitorLightingInfo;
                LightingInfoDataSet[key].AppliedMode = tempInfo.Mode;
                UpdateBreathingPreviewColor(key, tempInfo);
                // The breathing preview color is updated before UpdateLightingPreview, so that
                // call runs after the color change for the same info.
                LightingInfoDataSet[key].UpdateLightingPreview(tempInfo);
            }

            // The result comes from this view model's AppliedLightingInfo indexed by its own
            // AppliedMode, not from the per-zone entries set in the loop. If AppliedMode has no
            // entry, the indexer decides what happens.
            return AppliedLightingInfo[AppliedMode];
        }

        protected void InitiallightingControlList(DisplayProductEnum dPE)
        {
            // The dictionary is replaced on each call, so entries from a previous product never
            // remain.
            _lightingControlList = new Dictionary<LightingMode, string>();
            switch (dPE)
            {
                // Mew shares the default branch, so any product without its own case gets the Mew
                // controls. This is the only branch that maps TaskLight; every product maps Off to
                // the same shared control.
                case DisplayProductEnum.Mew:
                default:
                    _lightingControlList[LightingMode.Static] = "MewStaticLightingControl";
                    _lightingControlList[LightingMode.Animation] = "MewAnimationLightingControl";
                    _lightingControlList[LightingMode.TaskLight] = "TaskLightLightingControl";
                    _lightingControlList[LightingMode.Off] = "OffLightingControl";
                    break;
                case DisplayProductEnum.Crash:
                    _lightingControlList[LightingMode.Static] = "CrashStaticLightingControl";
                    _lightingControlList[LightingMode.Animation] = "CrashAnimationLightingControl";
                    _lightingControlList[LightingMode.Off] = "OffLightingControl";
                    break;
                case DisplayProductEnum.Spike:
                    _lightingControlList[LightingMode.Static] = "SpikeStaticLightingControl";
                    _lightingControlList[LightingMode.Animation] = "SpikeAnimationLightingControl";
                    _lightingControlList[LightingMode.Off] = "OffLightingControl";
                    break;
                case DisplayProductEnum.Sly:
                    _lightingControlList[LightingMode.Static] = "SlyStaticLightingControl";
                    _lightingControlList[LightingMode.Animation] = "SlyAnimationLightingControl";
                    _lightingControlList[LightingMode.Off] = "OffLightingControl";
                    break;
                case DisplayProductEnum.MegaDrive:
                    _lightingControlList[LightingMode.Static] = "MegaDriveStaticLightingControl";
                    _lightingControlList[LightingMode.Animation] = "MegaDriveAnimationLightingControl";
                    _lightingControlList[LightingMode.Off] = "OffLightingControl";
                    break;
            }
        }

        protected virtual void BackFromOLSCallback()
        {
            this.LogInfo($"----------[LIGHTING] BackFromOLSCallback----------");

            // Nothing is queued unless the view is active and the model reports no profile
            // support.
            if (IsActive && _model.ProfileSupport == false)
            {
                // BeginInvoke only queues the work, so LoadingStyleChange(true) runs later on the
                // UI thread, after this method has returned.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    LoadingStyleChange(true);
                }));
            }
        }

        protected virtual System.Windows.Style GetZoneButtonStyle(DisplayProductEnum dPE, LightingZone zone)
        {
            // The style depends on the zone alone. Ambient gets the ambient style and every other
            // zone gets the bottom style, whatever dPE is.
            if (LightingZone.Ambient == zone)
                return AccessoryMonitorLightingHelper.ResourceDictionary["MewAmbientButtonStyle"] as System.Windows.Style;

            return AccessoryMonitorLightingHelper.ResourceDictionary["MewBottomButtonStyle"] as System.Windows.Style;
        }

        protected virtual void UpdatePreviewAnimation(AnimationEffect effect, System.Windows.Media.SolidColorBrush previewColor)
        {
            // The brush is assigned before the switch, so the preview shows the new color even for
            // effects that start no animation.
            LightingRectColor = previewColor;

            // Only Static and Fade start an opacity animation; any other effect leaves the brush
            // without a new one. Compose adds the new animation to whatever is already running on
            // OpacityProperty instead of replacing it.
            switch (effect)
            {
                case AnimationEffect.Static:
                    LightingRectColor.BeginAnimation(System.Windows.Media.Brush.OpacityProperty, _previewHelper.AnimationRandomColor, System.Windows.Media.Animation.HandoffBehavior.Compose);
                    break;
                case AnimationEffect.Fade:
                    LightingRectColor.BeginAnimation(System.Windows.Media.Brush.OpacityProperty, _previewHelper.AnimationFade, System.Windows.Media.Animation.HandoffBehavior.Compose);
                    break;
            }
        }

        protected virtual IMenuItem GetLightingZoneComboBox()
        {
            ComboBoxMenuItem c = new ComboBoxMenuItem
            {
                MenuStyle = System.Windows.Application.Current.Resources["DisplayComboBoxDropDownNoMarginStyle"] as System.Windows.Style,
                MenuItemContainerStyle = System.Windows.Application.Current.Resources["ComboBoxItemStyle1"] as System.Windows.Style,
                MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(async (x) => { await LightingZoneChanged(x); }),
                MenuEnabled = true,
                MenuItemsSource = new ObservableCollection<IMenuItem>
                                            {
                                                new MenuItem{ MenuName = "1"},
                                                new MenuItem{ MenuName = "2"}
                                            }
            };

            // Index 0 is item "1", used for the Ambient default zone; any other default zone
            // selects item "2".
            if (DefaultZone == LightingZone.Ambient)
                c.MenuSelectedIndex = 0;
            else
                c.MenuSelectedIndex = 1;

            return c;
        }
    }
}

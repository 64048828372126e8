/*
 * Edits a colour loop made of lighting phases, where each phase holds one brush per zone, and
 * pushes the whole loop to the lighting model. Events published elsewhere drive it. Phase add,
 * delete and select clicks move the private totalPhase and currentPhase setters, which show, hide
 * and check the phase buttons and then load or create that phase's colours in phaseColorInfo. Each
 * change then goes out through SendSetColorCMD, which first copies the current zone colours into
 * the selected phase's array. Saved data arrives through RefreshLastSetting, and the analytics
 * helpers log clicks and the saved settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using CommonUiAnalytics = IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.DragonLightingModule.Models;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{
    /// <summary>
    /// ChassisColorLoopControlViewModel
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ChassisColorLoopControlViewModel : ChassisBaseControlViewModel
    {
        private string _phaseLabel;

        private ObservableCollection<ChassisPhaseMenuItem> _phaseButtonCollection;

        /// <summary>
        /// One brush array per phase, indexed like the phase buttons. RefreshLastSetting replaces
        /// this with the saved list object itself, so later adds and removals change that same
        /// list.
        /// </summary>
        private List<SolidColorBrush[]> phaseColorInfo = new List<SolidColorBrush[]>();

        /// <summary>
        /// Holds the last duration received through DurationChange and keeps the enum default until
        /// then. It is sent with every SetColorLoop call.
        /// </summary>
        private DurationSetting durationSetting;

        private int _currentPhase;

        private int _totalPhase;

        /// <summary>
        /// the constructor of ChassisColorLoopControlViewModel
        /// </summary>
        /// <param name="lightingModel"></param>
        public ChassisColorLoopControlViewModel(IChassisLightingModel lightingModel, IAnalyticsService analyticsService)
            : base(lightingModel, ChassisModeSetting.ColorLoop, analyticsService)
        {
            // Every collection and label comes from the model once, here. The phase setters below
            // index PhaseButtonCollection, so it must be set before any phase event arrives.
            ZoneButtonCollection = _lightingModel.GetZoneButtonCollection();
            LightingBackgroundImageCollection = _lightingModel.GetLightingBackgroundImageCollection();
            PhaseButtonCollection = _lightingModel.GetPhaseButtonCollection();
            PhaseLabel = _lightingModel.GetPhaseLabel();
            ColorPickerMenuLabel = _lightingModel.GetColorPickerMenuLabel();
            ColorPickerDesMenuLabel = _lightingModel.GetColorPickerDesMenuLabel();
            ColorPickerApplyAllButton = _lightingModel.GetColorPickerApplyAllButton();
            ColorPickerApplyButton = _lightingModel.GetColorPickerApplyButton();
            ColorPickerCancelButton = _lightingModel.GetColorPickerCancelButton();
            ColorButtonCollection = _lightingModel.GetColorButtonCollection();

            // These handlers run whenever a matching event is published on the shared event
            // singletons. This includes the brightness and duration values that
            // ChassisLightingControlViewModel publishes.
            ChassisLightingEvents<LightingZoneMenuItem>.Instance.Subscribe(LightingZoneButtonClick);
            ChassisLightingEvents<ColorPickerClickObject>.Instance.Subscribe(ColorPickerColorButtonClick);
            ChassisLightingEvents<PhaseClickObject>.Instance.Subscribe(PhaseButtonClick);
            ChassisLightingEvents<BrightnessSetting>.Instance.Subscribe(BrightnessChange);
            ChassisLightingEvents<DurationSetting>.Instance.Subscribe(DurationChange);
            ChassisLightingEvents<ChassisModeSetting>.Instance.Subscribe(ModeChange);
        }

        /// <summary>
        /// Selected phase index. The last entry of PhaseButtonCollection is not a phase, so values
        /// above Count - 2 are ignored: with five buttons, phases 0 to 3 can be selected and 4 is
        /// dropped. Every accepted set, even of the same value, repaints the buttons and reloads
        /// colours.
        /// </summary>
        private int currentPhase
        {
            get => _currentPhase;
            set
            {
                if (value > PhaseButtonCollection.Count - 2)
                {
                    return;
                }

                _currentPhase = value;

                // The loop stops before the last button, so that button's state is never touched
                // here.
                for (int i = 0; i < PhaseButtonCollection.Count - 1; i++)
                {
                    var button = PhaseButtonCollection[i];
                    button.MenuXVisibility = Visibility.Collapsed;
                    button.MenuChecked = false;
                }
                // The X element shows only on the selected phase, and only from the third phase on
                // (index 2), so the first two phases never get it.
                if (currentPhase > 1)
                {
                    PhaseButtonCollection[currentPhase].MenuXVisibility = Visibility.Visible;
                }

                PhaseButtonCollection[currentPhase].MenuChecked = true;
                HideColorPicker();

                // A phase with no stored colours yet gets them from AddPhase, which also paints
                // them. Stored phases are painted by RefreshColor instead.
                if (currentPhase >= phaseColorInfo.Count)
                {
                    AddPhase(currentPhase);
                    return;
                }

                RefreshColor(phaseColorInfo[currentPhase]);
            }
        }

        /// <summary>
        /// Number of phases in use. Values below 2 are ignored, so the count never drops under two.
        /// Each accepted set also decides whether the last button shows and which phase buttons are
        /// visible.
        /// </summary>
        private int totalPhase
        {
            get => _totalPhase;
            set
            {
                if (value < 2)
                {
                    return;
                }

                _totalPhase = value;
                var writeButton = PhaseButtonCollection[PhaseButtonCollection.Count - 1];
                // When every phase slot is used, the last button collapses; otherwise it shows.
                // For example, a total of 4 with five buttons collapses it.
                if (totalPhase == PhaseButtonCollection.Count - 1)
                {
                    writeButton.MenuVisibility = Visibility.Collapsed;
                }
                else
                {
                    writeButton.MenuVisibility = Visibility.Visible;
                }

                // Shrinking the count below the selection moves the selection to the new last
                // phase. For example, a total of 2 with phase 3 selected selects phase 1.
                if (totalPhase <= currentPhase)
                {
                    currentPhase = totalPhase - 1;
                }

                // Only the first totalPhase phase buttons stay visible.
                for (int i = 0; i < PhaseButtonCollection.Count - 1; i++)
                {
                    if (i < totalPhase)
                    {
                        PhaseButtonCollection[i].MenuVisibility = Visibility.Visible;
                    }
                    else
                    {
                        PhaseButtonCollection[i].MenuVisibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// totalPhase runs first so that button visibility matches the saved count. The saved list
        /// then becomes phaseColorInfo, and selecting phase 0 paints it before the base class
        /// handles the rest.
        /// </summary>
        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            totalPhase = obj.ColorLoopColorInfo.Count;
            phaseColorInfo = obj.ColorLoopColorInfo;
            currentPhase = 0;
            base.RefreshLastSetting(obj);
        }

        /// <summary>
        /// Add and Delete change the phase count, select the last phase and resend the loop. Select
        /// only moves the selection.
        /// </summary>
        private void PhaseButtonClick(PhaseClickObject obj)
        {
            var buttonAction = obj.Action;
            switch (buttonAction)
            {
                case PhaseButtonAction.Add:
                    // Raising the count and then selecting the new last index makes the
                    // currentPhase setter call AddPhase, because that index is past the end of
                    // phaseColorInfo.
                    totalPhase++;
                    currentPhase = totalPhase - 1;
                    SendSetColorCMD();
                    HPA_AddAPhase(currentPhase);
                    break;
                case PhaseButtonAction.Delete:
                    // The colours are removed first, at the clicked index, so the list has one
                    // entry per remaining phase before the count drops.
                    phaseColorInfo.RemoveAt(obj.Index);
                    totalPhase--;
                    currentPhase = totalPhase - 1;
                    SendSetColorCMD();
                    // The logged index is the phase selected after the deletion, not obj.Index.
                    HPA_DeleteAPhase(currentPhase);
                    break;
                case PhaseButtonAction.Select:
                    currentPhase = obj.Index;
                    break;
            }
        }

        /// <summary>
        /// Paints the default colours for idx, captures them into a fresh array sized to the zone
        /// count, and appends that array. The list index matches idx only when idx equals the
        /// list's count, as it does when currentPhase steps one past the end.
        /// </summary>
        private void AddPhase(int idx)
        {
            RefreshColor(LightingConsts.DefaultPhaseColorInfo[idx]);
            var emptyColors = new SolidColorBrush[ZoneButtonCollection.Count];
            UpdateColorInfo(ref emptyColors);
            phaseColorInfo.Add(emptyColors);
        }

        private void UpdateColorInfo()
        {
            // The array is shared with the list, so colours written into its elements through the
            // ref overload land in phaseColorInfo. An array replaced through the ref would not be
            // stored back.
            var ins = phaseColorInfo[currentPhase];
            UpdateColorInfo(ref ins);
        }

        protected override void SendSetColorCMD()
        {
            // Nothing is sent while the loop is empty. Otherwise the selected phase's array is
            // refreshed from the zones first, so the model gets that phase's latest colours.
            if (phaseColorInfo == null || phaseColorInfo.Count == 0)
            {
                return;
            }

            UpdateColorInfo();
            _lightingModel.SetColorLoop(phaseColorInfo, durationSetting);
        }

        protected override void ModeChange(ChassisModeSetting obj)
        {
            base.ModeChange(obj);
            // After the base handling, only entering this view model's own mode logs and resends
            // the loop. Any other mode resets the selection to phase 0, which repaints that
            // phase's colours.
            if (_lightingModel.CurrentChassisModeSetting == myMode)
            {
                HPA_ClickOnColorLoopButton();
                SendSetColorCMD();
                return;
            }

            currentPhase = 0;
        }

        private void DurationChange(DurationSetting obj)
        {
            // The field is set first because both SendSetColorCMD and the analytics call read it.
            durationSetting = obj;
            SendSetColorCMD();
            HPA_ClickOnDuration();
        }

        /// <summary>
        /// PhaseLabel
        /// </summary>
        public string PhaseLabel
        {
            get => _phaseLabel;
            set => SetProperty(ref _phaseLabel, value);
        }

        /// <summary>
        /// Phase Menu Collection
        /// </summary>
        public ObservableCollection<ChassisPhaseMenuItem> PhaseButtonCollection
        {
            get => _phaseButtonCollection;
            set => SetProperty(ref _phaseButtonCollection, value);
        }

        /// <summary>
        /// HPA_ClickOnColorLoopButton
        /// </summary>
        public void HPA_ClickOnColorLoopButton()
        {
            string moduleName = GaConstants.LightingDragonModule;

            // Sends one event with three custom dimensions to the analytics service and mirrors
            // the action name to VSAppCenterLogger.
            CustomDimensionsForSingleCall dic = new(AnalyticsService);
            dic.AddCustomDimensionToSingleCall(new CustomDimension(19, moduleName, false));
            dic.AddCustomDimensionToSingleCall(new CustomDimension(31, "ColorLoop", false));
            dic.AddCustomDimensionToSingleCall(new CustomDimension(39, "Exterior", false));

            CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(moduleName, "ColorLoopModeClicked", "/lighting_exterior", 1L, dic, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={moduleName}, Action=ColorLoopModeClicked");
        }

        /// <summary>
        /// HPA_ClickOnDuration
        /// </summary>
        public void HPA_ClickOnDuration()
        {
            string moduleName = GaConstants.LightingDragonModule;

            // The enum's integer value indexes these labels, so Short, Medium and Long must be 0,
            // 1 and 2. Any other value throws IndexOutOfRangeException.
            string[] durationLabels = ["Short", "Medium", "Long"];
            string duration = durationLabels[(int)durationSetting];

            CustomDimensionsForSingleCall dic = new(AnalyticsService);
            dic.AddCustomDimensionToSingleCall(new CustomDimension(19, moduleName, false));
            dic.AddCustomDimensionToSingleCall(new CustomDimension(31, "ColorLoop", false));
            dic.AddCustomDimensionToSingleCall(new CustomDimension(39, "Exterior", false));

            CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(moduleName, "DurationClicked", duration, 1L, dic, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={moduleName}, Action=DurationClicked");
        }

        /// <summary>
        /// HPA_DeleteAPhase
        /// </summary>
        /// <param name="index"></param>
        public void HPA_DeleteAPhase(int index)
        {
            string moduleName = GaConstants.LightingDragonModule;

            string[] phaseLabels = ["1", "2", "3", "4"];
            // Turns the zero-based index into a one-based label, so index 2 logs "3"; only indexes
            // 0 to 3 are valid. The variable named duration holds this phase label.
            string duration = phaseLabels[index];

            CustomDimensionsForSingleCall dic = new(AnalyticsService);
            dic.AddCustomDimensionToSingleCall(new CustomDimension(19, moduleName, false));
            dic.AddCustomDimensionToSingleCall(new CustomDimension(31, "ColorLoop", false));
            dic.AddCustomDimensionToSingleCall(new CustomDimension(39, "Exterior", false));

            CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(moduleName, "DeletePhase", duration, 1L, dic, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={moduleName}, Action=DeletePhase");
        }

        /// <summary>
        /// HPA_AddAPhase
        /// </summary>
        /// <param name="index"></param>
        public void HPA_AddAPhase(int index)
        {
            string moduleName = GaConstants.LightingDragonModule;

            string[] phaseLabels = ["1", "2", "3", "4"];
            // Same zero-based-to-label mapping as HPA_DeleteAPhase: an index above 3 throws.
            string duration = phaseLabels[index];

            CustomDimensionsForSingleCall dic = new(AnalyticsService);
            dic.AddCustomDimensionToSingleCall(new CustomDimension(19, moduleName, false));
            dic.AddCustomDimensionToSingleCall(new CustomDimension(31, "ColorLoop", false));
            dic.AddCustomDimensionToSingleCall(new CustomDimension(39, "Exterior", false));

            CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(moduleName, "AddPhase", duration, 1L, dic, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={moduleName}, Action=AddPhase");
        }

        /// <summary>
        /// HPA_ReadSavedColorLoopSettings
        /// </summary>
        /// <param name="obj"></param>
        public void HPA_ReadSavedColorLoopSettings(ChassisLightingDefaultData obj)
        {
            // Logs one event per saved phase, carrying the phase label, brightness, duration and a
            // string of every zone colour.
            string[] phaseLabels = ["1", "2", "3", "4"];
            string[] brightnessLabels = ["Dim", "Bright"];
            string[] durationLabels = ["Short", "Medium", "Long"];

            // Brightness and durationSetting are the values held now, not read from obj. Their
            // enum values index the label arrays, just as in HPA_ClickOnDuration.
            string brightness = brightnessLabels[(int)Brightness];
            string duration = durationLabels[(int)durationSetting];

            // One dimension set is reused across all phases with doForce true, so each phase adds
            // its four dimensions to the same object before its event.
            CustomDimensionsForSingleCall dic = new(AnalyticsService);
            for (int i = 0; i < obj.ColorLoopColorInfo.Count; i++)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var sc in obj.ColorLoopColorInfo[i])
                {
                    // Each brush becomes two hex digits per channel plus an underscore. For
                    // example, R 255, G 0, B 16 gives "FF0010_", and a phase with two zones gives
                    // two such groups.
                    sb.Append(sc.Color.R.ToString("X").PadLeft(2, '0'))
                        .Append(sc.Color.G.ToString("X").PadLeft(2, '0'))
                        .Append(sc.Color.B.ToString("X").PadLeft(2, '0')).Append("_");
                }

                string rgbValue = sb.ToString();
                // More than four saved phases would overrun the label array.
                string phase = phaseLabels[i];

                dic.AddCustomDimensionToSingleCall(new CustomDimension(25, phase, doForce: true));
                dic.AddCustomDimensionToSingleCall(new CustomDimension(26, brightness, doForce: true));
                dic.AddCustomDimensionToSingleCall(new CustomDimension(27, duration, doForce: true));
                dic.AddCustomDimensionToSingleCall(new CustomDimension(32, rgbValue, doForce: true));

                CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent("Launch", "ReadSavedColorLoop", "LightingPerseus", 1L, dic, true);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category=Launch, Action=ReadSavedColorLoop");
            }
        }
    }
}

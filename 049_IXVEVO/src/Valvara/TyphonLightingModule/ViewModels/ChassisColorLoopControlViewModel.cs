/*
 * Drives the color-loop lighting editor, where each phase is an array of per-zone brushes and the
 * whole list is sent to the lighting model together with brightness and duration. Phase buttons 1
 * to 4 and a trailing "+" button share one collection. The private currentPhase and totalPhase
 * setters keep the visibility, check state and delete buttons of that collection in step, and they
 * load or create the colors of the selected phase. Saved settings arrive through
 * RefreshLastSetting, while brightness, duration and mode arrive as published chassis lighting
 * events. Colors are pushed only when this mode is current, and analytics follow adds, deletes,
 * duration clicks and a changed saved loop.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Models;
using IXVEVO.Omen.TyphonLightingModule.Properties;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{

    public class ChassisColorLoopControlViewModel : ChassisBaseControlViewModel
    {
        /// <summary>
        /// Holds phase buttons 1 to 4 at indexes 0 to 3 and the "+" add button at index 4; both
        /// phase setters rely on the add button being the last item.
        /// </summary>
        private ObservableCollection<ChassisPhaseMenuItem> _phaseButtonCollection;
        /// <summary>
        /// Last duration received from the duration event. It keeps its default value until the
        /// first event arrives, and it is stored even while another mode is active, so later sends
        /// use it.
        /// </summary>
        private ChassisLightingConsts.DurationSetting durationSetting;

        public ChassisColorLoopControlViewModel(ITyphonLightingModel lightingModel, IAnalyticsService analyticsService)
            : base(lightingModel, LightingMode.ColorLoop, analyticsService)
        {
            ZoneButtonCollection = Get9ZoneButtonCollection();
            // The phase collection is built here, and the currentPhase and totalPhase setters
            // index into it, so they can only run after this line.
            PhaseButtonCollection = GetPhaseButtonCollection();
            ColorPickerApplyAllButton = GetColorPickerApplyAllButton();
            ColorPickerApplyButton = GetColorPickerApplyButton();
            ColorPickerCancelButton = GetColorPickerCancelButton();
            ColorButtonCollection = GetColorButtonCollection("TyphonColorLoopColorBtn");
            // Brightness, duration and mode arrive as published events, and each handler decides
            // for itself whether to send, based on the current mode.
            ChassisLightingEvents<BrightnessSetting>.Instance.Subscribe(BrightnessChange);
            ChassisLightingEvents<DurationSetting>.Instance.Subscribe(DurationChange);
            ChassisLightingEvents<LightingMode>.Instance.Subscribe(ModeChange);
        }

        #region Properties
        private int _currentPhase;
        private int _totalPhase;
        /// <summary>
        /// One brush array per phase, indexed like the phase buttons, with one entry per zone.
        /// RefreshLastSetting assigns the saved list itself to this field, so later adds and
        /// deletes also change that list object.
        /// </summary>
        private List<SolidColorBrush[]> phaseColorInfo = new List<SolidColorBrush[]>();
        private int currentPhase
        {
            get => _currentPhase;
            set
            {
                // Accepts only indexes up to Count - 2 (3 with the five buttons built here), so
                // the "+" button can never become the selected phase; larger values are ignored
                // without any change.
                if (value > (PhaseButtonCollection.Count - 2))
                {
                    return;
                }

                _currentPhase = value;

                // Clears every phase button except the add button at the end before the new one is
                // marked.
                for (int i = 0; i < PhaseButtonCollection.Count - 1; i++)
                {
                    var item = PhaseButtonCollection[i];
                    item.MenuXVisibility = Visibility.Collapsed;
                    item.MenuChecked = false;
                }

                // Only the third and fourth phases show a delete X, matching the items that have
                // an XButtonCommand; phases 1 and 2 cannot be removed from the UI.
                if (currentPhase > 1)
                {
                    PhaseButtonCollection[currentPhase].MenuXVisibility = Visibility.Visible;
                }
                PhaseButtonCollection[currentPhase].MenuChecked = true;
                HideColorPicker();

                // Selecting an index past the stored phases creates that phase. For example, with
                // 2 stored phases, selecting index 2 calls AddPhase(2), which appends a third
                // array; otherwise the zones show the stored colors.
                if (currentPhase >= phaseColorInfo.Count)
                {
                    AddPhase(currentPhase);
                }
                else
                {
                    RefreshColor(phaseColorInfo[currentPhase]);
                }
            }
        }

        private int totalPhase
        {
            get => _totalPhase;
            set
            {
                // A total below two is rejected without any change.
                if (value < 2)
                {
                    return;
                }
                _totalPhase = value;
                var addItem = PhaseButtonCollection[PhaseButtonCollection.Count - 1];
                // The "+" button hides once every phase button is in use (4 of 4) and shows
                // otherwise.
                if (totalPhase == PhaseButtonCollection.Count - 1)
                {
                    addItem.MenuVisibility = Visibility.Collapsed;
                }
                else
                {
                    addItem.MenuVisibility = Visibility.Visible;
                }

                // Moves the selection back when it would point past the new total. For example,
                // totalPhase 3 with currentPhase 3 selects index 2; this goes through the
                // currentPhase setter and so refreshes the zone colors.
                if (totalPhase <= currentPhase)
                {
                    currentPhase = totalPhase - 1;
                }

                // Shows the first totalPhase phase buttons and hides the rest.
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

        private DelegateCommand<object> _phaseButtonClickCommand;

        /// <summary>
        /// Created on first use and shared by every phase number button.
        /// </summary>
        private DelegateCommand<object> PhaseButtonClickCommand =>
            _phaseButtonClickCommand ?? (_phaseButtonClickCommand = new DelegateCommand<object>(PhaseButtonClick));

        public ObservableCollection<ChassisPhaseMenuItem> PhaseButtonCollection
        {
            get => _phaseButtonCollection;
            set => SetProperty(ref _phaseButtonCollection, value);
        }
        #endregion Properties

        /// <summary>
        /// Sets the phase count first so button visibility matches the saved data, then adopts the
        /// saved list and selects phase 1, which loads its colors into the zones.
        /// </summary>
        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            totalPhase = obj.ColorLoopColorInfo.Count;
            phaseColorInfo = obj.ColorLoopColorInfo;
            currentPhase = 0;
            UpdateBrightness(TyphonLightingHelper.ConvertBrightnessFromInt(obj.BrightnessColorLoopMode));
            base.RefreshLastSetting(obj);

            // When the model reports that the saved loop colors differ from the default, one
            // analytics event is sent per phase, all under one track ID.
            if (_lightingModel.IsColorLoopColorDefaultChange)
            {
                var trackID = Guid.NewGuid().ToString();
                ModuleAnalyticsBase.TrackViewWithTrackId(trackID, "/LaunchHits");
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < obj.ColorLoopColorInfo.Count; i++)
                {
                    foreach (var item in obj.ColorLoopColorInfo[i])
                    {
                        // Each color is written as two uppercase hex digits per channel plus an
                        // underscore; for example, R=255, G=5, B=16 gives "FF0510_".
                        sb.Append(item.Color.R.ToString("X").PadLeft(2, '0'))
                     .Append(item.Color.G.ToString("X").PadLeft(2, '0'))
                     .Append(item.Color.B.ToString("X").PadLeft(2, '0'))
                     .Append("_");

                    }
                    var colorLoopSetting = sb.ToString();
                    // The phase number is reported 1-based.
                    ModuleAnalyticsBase.SetCustomDimension(trackID, 25, $"{i + 1}", true);
                    ModuleAnalyticsBase.SetCustomDimension(trackID, 26, Brightness.ToString(), true);
                    ModuleAnalyticsBase.SetCustomDimension(trackID, 27, durationSetting.ToString(), true);
                    ModuleAnalyticsBase.SetCustomDimension(trackID, 32, colorLoopSetting.ToString(), true);
                    ModuleAnalyticsBase.TrackEvent(trackID, "Launch", "ReadSavedColorLoop", Category, 1, true);
                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=Launch, Action=ReadSavedColorLoop");
                }
                
            }
        }
        /// <summary>
        /// Increments the count, which updates button visibility, then selects the new last index.
        /// Because that index equals the stored count, the currentPhase setter appends default
        /// colors for it: with 2 phases, totalPhase becomes 3, currentPhase becomes 2, and
        /// AddPhase(2) runs. The lengthened list is then sent.
        /// </summary>
        private void AddPhaseButtonClick(object obj)
        {
            totalPhase++;
            currentPhase = totalPhase - 1;
            SendSetColorCMD();
            CustomDimensionsForSingleCall customDimension = new CustomDimensionsForSingleCall(AnalyticsService);
            customDimension.AddCustomDimensionToSingleCall(new CustomDimension(19, Category, false));
            customDimension.AddCustomDimensionToSingleCall(new CustomDimension(31, myMode.ToString(), false));
            IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, "AddPhase", totalPhase.ToString(), 0, customDimension);
        }

        private void DeletePhaseButtonClick(object obj)
        {
            // The command parameter is a 1-based phase number and is turned into a list index. The
            // array is removed before the count drops, so the currentPhase setter reads the
            // shortened list. For example, deleting phase 3 of 4 removes index 2, the old phase 4
            // moves to index 2, totalPhase becomes 3, and currentPhase 2 shows that phase.
            int key = int.Parse(obj.ToString());
            key--;
            phaseColorInfo.RemoveAt(key);
            totalPhase--;
            currentPhase = totalPhase - 1;
            SendSetColorCMD();
            var customDimension = new CustomDimensionsForSingleCall(AnalyticsService);
            customDimension.AddCustomDimensionToSingleCall(new CustomDimension(19, Category, false));
            customDimension.AddCustomDimensionToSingleCall(new CustomDimension(31, myMode.ToString(), false));
            IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, "DeletePhase", (key + 1).ToString(), 0, customDimension);
        }

        private void PhaseButtonClick(object obj)
        {
            // Converts the 1-based number from the button into the zero-based phase index.
            var key = int.Parse(obj.ToString());
            currentPhase = --key;
        }

        /// <summary>
        /// Shows the default colors for phase idx, so DefaultPhaseColorInfo needs an entry at that
        /// index. A new array sized to the zone count is then passed to UpdateColorInfo and
        /// appended, so it lands at index idx only when idx equals the stored count.
        /// </summary>
        private void AddPhase(int idx)
        {
            RefreshColor(TyphonLightingConsts.DefaultPhaseColorInfo[idx]);
            var newSlideInfo = new SolidColorBrush[ZoneButtonCollection.Count];
            UpdateColorInfo(ref newSlideInfo);
            phaseColorInfo.Add(newSlideInfo);
        }

        private void UpdateColorInfo()
        {
            // Hands the selected phase's array to the base UpdateColorInfo before a send.
            var colorInfo = phaseColorInfo[currentPhase];
            UpdateColorInfo(ref colorInfo);
        }

        protected override void SendSetColorCMD()
        {
            // Nothing is sent while no phase data exists. Otherwise the selected phase is
            // refreshed and all phases go to the model in one call, together with brightness and
            // duration.
            if (phaseColorInfo == null || phaseColorInfo.Count == 0)
            {
                return;
            }
            UpdateColorInfo();
            _lightingModel.SetColorLoop(Brightness, durationSetting, phaseColorInfo);

        }

        protected override void ModeChange(LightingMode obj)
        {
            // Base handling runs first. If this mode is now current, the loop is sent; otherwise
            // the editor goes back to phase 1.
            base.ModeChange(obj);
            if (TyphonLightingHelper.CurrentMode == myMode)
            {
                SendSetColorCMD();
            }
            else
            {
                currentPhase = 0;
            }
        }

        private void DurationChange(DurationSetting obj)
        {
            // Stored before the mode check so the value is ready for a later send in this mode.
            durationSetting = obj;
            if (TyphonLightingHelper.CurrentMode == myMode)
            {
                SendSetColorCMD();
                // Analytics fire only after the model has finished initializing, so durations
                // applied during startup are not tracked.
                if (_lightingModel.IsInitializeFinish)
                {
                    var customDimension = new CustomDimensionsForSingleCall(AnalyticsService);
                    customDimension.AddCustomDimensionToSingleCall(new CustomDimension(19, Category, false));
                    customDimension.AddCustomDimensionToSingleCall(new CustomDimension(31, myMode.ToString(), false));
                    IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, "DurationClicked", durationSetting.ToString(), 0, customDimension);
                }
            }
        }
        /// <summary>
        /// The delete X command is set only on phases 3 and 4. The "+" item starts hidden with a
        /// null check state until the totalPhase setter shows it.
        /// </summary>
        public ObservableCollection<ChassisPhaseMenuItem> GetPhaseButtonCollection()
        {

            var result = new ObservableCollection<ChassisPhaseMenuItem>
            {
                new ChassisPhaseMenuItem()
                {
                    MenuName = IXVEVO.Omen.TyphonLightingModule.Properties.Resources.Text_1,
                    NumberButtonCommand = PhaseButtonClickCommand,
                    MenuDotVisibility = Visibility.Collapsed
                },
                new ChassisPhaseMenuItem()
                {
                    MenuName = IXVEVO.Omen.TyphonLightingModule.Properties.Resources.Text_2,
                    NumberButtonCommand = PhaseButtonClickCommand
                },
                new ChassisPhaseMenuItem()
                {
                    MenuName = IXVEVO.Omen.TyphonLightingModule.Properties.Resources.Text_3,
                    NumberButtonCommand = PhaseButtonClickCommand,
                    XButtonCommand=DeletePhaseButtonClickCommand
                },
                new ChassisPhaseMenuItem()
                {
                    MenuName = IXVEVO.Omen.TyphonLightingModule.Properties.Resources.Text_4,
                    NumberButtonCommand = PhaseButtonClickCommand,
                    XButtonCommand=DeletePhaseButtonClickCommand
                },
                 new ChassisPhaseMenuItem()
                {
                    MenuName = "+",
                    MenuChecked = null,
                     NumberButtonCommand = AddPhaseButtonClickCommand,
                    MenuVisibility = Visibility.Collapsed
                }
             };
            return result;
        }
        private DelegateCommand<object> _deletePhaseButtonClickCommand;

        /// <summary>
        /// Created on first use and shared by the phase 3 and phase 4 delete buttons.
        /// </summary>
        private DelegateCommand<object> DeletePhaseButtonClickCommand =>
            _deletePhaseButtonClickCommand ?? (_deletePhaseButtonClickCommand = new DelegateCommand<object>(DeletePhaseButtonClick));

        private DelegateCommand<object> _addPhaseButtonClickCommand;

        private DelegateCommand<object> AddPhaseButtonClickCommand =>
            _addPhaseButtonClickCommand ?? (_addPhaseButtonClickCommand = new DelegateCommand<object>(AddPhaseButtonClick));
    }
}

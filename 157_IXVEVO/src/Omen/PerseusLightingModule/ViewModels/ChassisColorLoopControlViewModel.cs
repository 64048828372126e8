/*
 * Edits the color-loop chassis mode, which keeps a list of phases in phaseColorInfo, each an array
 * of brushes with one brush per zone. Button commands turn the clicked phase number into an index
 * and publish a PhaseClickObject on the singleton event. This same view model receives it in
 * PhaseButtonClick, which changes the totalPhase and currentPhase properties. Their setters keep
 * the phase buttons in step and either show the chosen phase's stored colors or create it from
 * defaults. SendSetColorCMD sends the whole phase list with the current duration to the lighting
 * model, and the HPA_ methods record analytics events.
 */
namespace IXVEVO.Omen.PerseusLightingModule.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.Core.UI.Common.ViewModels;
    using IXVEVO.Omen.PerseusLightingModule.Models;
    using Prism.Commands;

    public class ChassisColorLoopControlViewModel : ChassisBaseControlViewModel
    {
        #region Private member
        private string _phaseLabel;
        
        /// <summary>
        /// Holds five items: four phase buttons at indexes 0 to 3, then the "+" add button last.
        /// The Count - 1 and Count - 2 bounds in the setters below depend on this layout.
        /// </summary>
        private ObservableCollection<ChassisPhaseMenuItem> _phaseButtonCollection;
        /// <summary>
        /// Holds one brush array per phase, at the same index as its phase button.
        /// RefreshLastSetting replaces it with the saved list object itself, so later adds, deletes
        /// and colour updates change that list.
        /// </summary>
        List<SolidColorBrush[]> phaseColorInfo = new List<SolidColorBrush[]>();
        /// <summary>
        /// Holds the last value received by DurationChange. It is sent with every SetColorLoop call
        /// and used as an index by the analytics methods.
        /// </summary>
        private ChassisLightingConsts.DurationSetting durationSetting;
        #endregion

        private int _currentPhase;
        /// <summary>
        /// Zero-based selected phase; values above Count - 2 (3 with five buttons) are ignored.
        /// Setting it unchecks every phase button, checks the new one, hides the color picker, and
        /// then either shows that phase's stored colors or, if the index is past the end of
        /// phaseColorInfo, creates the phase with AddPhase.
        /// </summary>
        private int currentPhase
        {
            get => _currentPhase;
            set
            {
                if(value > PhaseButtonCollection.Count - 2)
                {
                    return;
                }

                _currentPhase = value;

                for (int i = 0; i < PhaseButtonCollection.Count - 1; i++)
                {
                    var bt = PhaseButtonCollection[i];
                    bt.MenuXVisibility = System.Windows.Visibility.Collapsed;
                    bt.MenuChecked = false;
                }

                // The delete X shows only for indexes 2 and 3, matching the only buttons that
                // carry XButtonCommand, so the first two phases can't be deleted.
                if (currentPhase > 1)
                {
                    PhaseButtonCollection[currentPhase].MenuXVisibility = System.Windows.Visibility.Visible;
                }
                PhaseButtonCollection[currentPhase].MenuChecked = true;
                HideColorPicker();

                // An index equal to the list length means a phase was just added. For example, the
                // total goes from 2 to 3, currentPhase becomes 2 while the list holds 2 entries,
                // so AddPhase(2) runs.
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

        private int _totalPhase;
        /// <summary>
        /// Number of phases in use; values below 2 are ignored. It hides the "+" button once the
        /// total equals the four phase buttons. It pulls currentPhase back to the last phase if the
        /// selection falls outside the new total, and shows only the first totalPhase phase
        /// buttons.
        /// </summary>
        private int totalPhase
        {
            get { return _totalPhase; }
            set
            {
                if(value < 2)
                {
                    return;
                }

                _totalPhase = value;
                
                var bt = PhaseButtonCollection[PhaseButtonCollection.Count - 1];

                if (totalPhase == PhaseButtonCollection.Count - 1)
                {
                    bt.MenuVisibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    bt.MenuVisibility = System.Windows.Visibility.Visible;
                }

                // Example: deleting index 3 at total 4 with index 3 selected. The total becomes 3,
                // so currentPhase becomes 2 and that phase's stored colors are shown.
                if (totalPhase <= currentPhase)
                {
                    currentPhase = totalPhase - 1;
                }

                for (int i = 0; i < PhaseButtonCollection.Count - 1; i++)
                {
                    if (i < totalPhase)
                    {
                        PhaseButtonCollection[i].MenuVisibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        PhaseButtonCollection[i].MenuVisibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
        }


        #region Constructor

        /// <summary>
        /// PhaseButtonCollection must be built before anything sets totalPhase or currentPhase,
        /// since both setters index it. The subscriptions are to per-payload singleton events, so
        /// this instance also receives its own published phase clicks.
        /// </summary>
        public ChassisColorLoopControlViewModel(IPerseusLightingModel lightingModel)
            : base(lightingModel, ChassisLightingConsts.ChassisModeSetting.ColorLoop)
        {
            this.ZoneButtonCollection = this.GetZoneButtonCollection();
            this.LightingBackgroundImageCollection = this.GetLightingBackgroundImageCollection();
            this.PhaseButtonCollection = this.GetPhaseButtonCollection();
            this.PhaseLabel = this.GetPhaseLabel();
            this.ColorPickerMenuLabel = this.GetColorPickerMenuLabel();
            this.ColorPickerDesMenuLabel = this.GetColorPickerDesMenuLabel();
            this.ColorPickerApplyAllButton = this.GetColorPickerApplyAllButton();
            this.ColorPickerApplyButton = this.GetColorPickerApplyButton();
            this.ColorPickerCancelButton = this.GetColorPickerCancelButton();
            this.ColorButtonCollection = this.GetColorButtonCollection();

            ChassisLightingEvents<LightingZoneMenuItem>.Instance.Subscribe(this.LightingZoneButtonClick);
            ChassisLightingEvents<ColorPickerClickObject>.Instance.Subscribe(ColorPickerColorButtonClick);
            ChassisLightingEvents<PhaseClickObject>.Instance.Subscribe(PhaseButtonClick);
            ChassisLightingEvents<ChassisLightingConsts.BrightnessSetting>.Instance.Subscribe(this.BrightnessChange);
            ChassisLightingEvents<ChassisLightingConsts.DurationSetting>.Instance.Subscribe(DurationChange);
            ChassisLightingEvents<ChassisLightingConsts.ChassisModeSetting>.Instance.Subscribe(ModeChange);
        }
        #endregion

        #region Overwrite

        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            // totalPhase is set before the list is replaced, and a saved count below 2 leaves the
            // old total in place. currentPhase = 0 then shows the first saved phase. The analytics
            // report uses durationSetting and Brightness as held at this moment, before
            // base.RefreshLastSetting runs.
            totalPhase = obj.ColorLoopColorInfo.Count;
            phaseColorInfo = obj.ColorLoopColorInfo;
            currentPhase = 0;
            HPA_ReadSavedColorLoopSettings(obj);
            base.RefreshLastSetting(obj);
        }
        #endregion

        #region Button event handler
        private void PhaseButtonClick(PhaseClickObject obj)
        {
            switch (obj.Action)
            {
                // The new last index equals the old list length, so the currentPhase setter
                // creates the phase through AddPhase before the whole list is sent.
                case ChassisLightingConsts.PhaseButtonAction.Add:
                    totalPhase++;
                    currentPhase = totalPhase - 1;
                    SendSetColorCMD();
                    break;
                case ChassisLightingConsts.PhaseButtonAction.Delete:
                    // The entry is removed before the total drops. Later phases shift down one
                    // index, the currentPhase setter reads the shortened list, and the selection
                    // moves to the new last phase.
                    phaseColorInfo.RemoveAt(obj.Index);
                    totalPhase--;
                    currentPhase = totalPhase - 1;
                    SendSetColorCMD();
                    break;

                // Selecting a phase only changes which phase is shown; nothing is sent to the
                // lighting model.
                case ChassisLightingConsts.PhaseButtonAction.Select:
                    currentPhase = obj.Index;
                    break;
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// Shows the default colors for idx, then builds an array with one slot per zone button,
        /// passes it to UpdateColorInfo and appends it. The new entry lands at idx only when idx
        /// equals the list length, as on the Add path.
        /// </summary>
        private void AddPhase(int idx)
        {
            
            RefreshColor(LightingConsts.DefaultPhaseColorInfo[idx]);
            var _colorInfo = new SolidColorBrush[ZoneButtonCollection.Count];
            UpdateColorInfo(ref _colorInfo);
            phaseColorInfo.Add(_colorInfo);
        }

        private void UpdateColorInfo()
        {
            var colorInfo = phaseColorInfo[currentPhase];
            UpdateColorInfo(ref colorInfo);
        }

        /// <summary>
        /// Nothing is sent while no phase colors exist. Otherwise the current phase's array is
        /// updated first, then the full list goes out with the duration.
        /// </summary>
        protected override void SendSetColorCMD()
        {
            if (phaseColorInfo == null || phaseColorInfo.Count == 0)
            {
                return;
            }

            UpdateColorInfo();
            _lightingModel.SetColorLoop(this.phaseColorInfo, durationSetting);
        }

        /// <summary>
        /// Entering this mode records analytics and sends the full loop. Leaving it resets the
        /// selection to index 0, which hides the color picker and re-shows the first phase.
        /// </summary>
        protected override void ModeChange(ChassisLightingConsts.ChassisModeSetting obj)
        {
            base.ModeChange(obj);
            if (PerseusLightingControlViewModel.CurrentChassisModeSetting == myMode)
            {
                HPA_ClickOnColorLoopButton();
                this.SendSetColorCMD();
            }
            else
            {
                this.currentPhase = 0;
            }
        }

        /// <summary>
        /// The new value is stored first, so both the analytics label and the sent command use it.
        /// </summary>
        private void DurationChange(ChassisLightingConsts.DurationSetting obj)
        {
            durationSetting = obj;
            HPA_ClickOnDuration();
            SendSetColorCMD();
        }
        #endregion

        #region Property

        public string PhaseLabel
        {
            get
            {
                return this._phaseLabel;
            }

            set
            {
                this.SetProperty(ref this._phaseLabel, value, nameof(this.PhaseLabel));
            }
        }

        public ObservableCollection<ChassisPhaseMenuItem> PhaseButtonCollection
        {
            get
            {
                return this._phaseButtonCollection;
            }

            set
            {
                this.SetProperty(ref this._phaseButtonCollection, value, nameof(this.PhaseButtonCollection));
            }
        }

        private DelegateCommand<object> _addPhaseButtonClickCommand;
        /// <summary>
        /// Each command is created on first access and reused; GetPhaseButtonCollection reads these
        /// to wire up the buttons.
        /// </summary>
        private DelegateCommand<object> AddPhaseButtonClickCommand => _addPhaseButtonClickCommand ?? (_addPhaseButtonClickCommand = new DelegateCommand<object>(AddPhaseButtonClick));
        private DelegateCommand<object> _deletePhaseButtonClickCommand;
        private DelegateCommand<object> DeletePhaseButtonClickCommand => _deletePhaseButtonClickCommand ?? (_deletePhaseButtonClickCommand = new DelegateCommand<object>(DeletePhaseButtonClick));
        private DelegateCommand<object> _phaseButtonClickCommand;
        private DelegateCommand<object> PhaseButtonClickCommand => _phaseButtonClickCommand ?? (_phaseButtonClickCommand = new DelegateCommand<object>(PhaseButtonClick));
        #endregion
        #region Private Method
        public string GetPhaseLabel()
        {
            return Properties.Resources.Text_Phase;
        }

        public ObservableCollection<ChassisPhaseMenuItem> GetPhaseButtonCollection()
        {
            // Only the third and fourth items get XButtonCommand. The "+" item starts hidden, has
            // MenuChecked null, and uses the add command as its number command.
            return new System.Collections.ObjectModel.ObservableCollection<ChassisPhaseMenuItem>()
            {
                new ChassisPhaseMenuItem()
                {
                    MenuName = Properties.Resources.Text_1,
                    NumberButtonCommand = this.PhaseButtonClickCommand,
                    MenuDotVisibility = System.Windows.Visibility.Collapsed,
                },
                new ChassisPhaseMenuItem()
                {
                    MenuName = Properties.Resources.Text_2,
                    NumberButtonCommand = this.PhaseButtonClickCommand,
                },
                new ChassisPhaseMenuItem()
                {
                    MenuName = Properties.Resources.Text_3,
                    NumberButtonCommand = this.PhaseButtonClickCommand,
                    XButtonCommand = this.DeletePhaseButtonClickCommand,
                },
                 new ChassisPhaseMenuItem()
                {
                    MenuName = Properties.Resources.Text_4,
                    NumberButtonCommand = this.PhaseButtonClickCommand,
                    XButtonCommand = this.DeletePhaseButtonClickCommand,
                },
                new ChassisPhaseMenuItem()
                {
                    MenuName ="+",
                    MenuChecked = null,
                    NumberButtonCommand = this.AddPhaseButtonClickCommand,
                    MenuVisibility = System.Windows.Visibility.Collapsed,
                }
            };
        }
        /// <summary>
        /// Analytics receives the total from before the add, which indexes the label for the new
        /// count: a total of 3 reports "4". The phase itself is added when the published event
        /// reaches PhaseButtonClick.
        /// </summary>
        private void AddPhaseButtonClick(object obj)
        {
            HPA_AddAPhase(this.totalPhase);
            ChassisLightingEvents<PhaseClickObject>.Instance.Publish(new PhaseClickObject() { Action = ChassisLightingConsts.PhaseButtonAction.Add });
        }

        private void DeletePhaseButtonClick(object obj)
        {
            // The command parameter is parsed as an integer and reduced by one to a zero-based
            // index, so "3" deletes index 2. A non-numeric parameter makes Int32.Parse throw.
            int tempId = Int32.Parse(obj.ToString());
            tempId--;
            HPA_DeleteAPhase(tempId);
            ChassisLightingEvents<PhaseClickObject>.Instance.Publish(new PhaseClickObject() { Action = ChassisLightingConsts.PhaseButtonAction.Delete, Index = tempId });
        }

        private void PhaseButtonClick(object obj)
        {
            // Same conversion as for delete: a parameter of "1" selects index 0.
            int tempId = Int32.Parse(obj.ToString());
            tempId--;
            ChassisLightingEvents<PhaseClickObject>.Instance.Publish(new PhaseClickObject() { Action = ChassisLightingConsts.PhaseButtonAction.Select, Index = tempId });
        }
        #endregion
        /// <summary>
        /// Each HPA_ method makes a new GUID track ID, so its custom dimensions, analytics event
        /// and logger line can be matched up.
        /// </summary>
        public void HPA_ClickOnColorLoopButton()
        {
            string page = "/lighting";
            string TrackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, "ColorLoop");
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "ColorLoopModeClicked", page, 1);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=LightingPerseus, Action=ColorLoopModeClicked");
        }

        public void HPA_ClickOnDuration()
        {
            string[] Durations = { "Short", "Medium", "Long" };
            string TrackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, "ColorLoop");
            // The duration's numeric value indexes three labels, so only values 0 to 2 map to a
            // label.
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "DurationClicked", Durations[(int)durationSetting], 1);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=LightingPerseus, Action=DurationClicked");
        }

        public void HPA_DeleteAPhase(int index)
        {
            string[] NumberOfPhases = { "1", "2", "3", "4" };
            string TrackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, "ColorLoop");
            // index is zero-based here, so deleting index 2 reports "3".
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "DeletePhase", NumberOfPhases[index], 1);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=LightingPerseus, Action=DeletePhase");
        }

        public void HPA_AddAPhase(int index)
        {
            string[] NumberOfPhases = { "1", "2", "3", "4" };
            string TrackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, "ColorLoop");
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "AddPhase", NumberOfPhases[index], 1);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=LightingPerseus, Action=AddPhase");
        }

        /// <summary>
        /// Sends one analytics event per saved phase, each with the phase-number, brightness and
        /// duration labels plus that phase's colors as hex. NumberOfPhases has four labels.
        /// </summary>
        public void HPA_ReadSavedColorLoopSettings(ChassisLightingDefaultData obj)
        {
            string[] NumberOfPhases = { "1", "2", "3", "4" };
            string[] BrightnessLevels = { "Dim", "Bright" };
            string[] Durations = { "Short", "Medium", "Long" };
            string setBrightnessLevel = BrightnessLevels[(int)Brightness];
            string setDuration = Durations[(int)durationSetting];

            for (int i = 0; i < obj.ColorLoopColorInfo.Count; i++)
            {
                string RgbValues = string.Empty;
                string TrackID = Guid.NewGuid().ToString();
                StringBuilder ss = new StringBuilder();
                foreach (SolidColorBrush color in obj.ColorLoopColorInfo[i])
                {
                    // Each channel becomes two uppercase hex digits, and each zone ends with "_".
                    // A zone with R 255, G 0, B 16 gives "FF0010_", and two zones give e.g.
                    // "FF0010_00FF00_".
                    ss.Append(color.Color.R.ToString("X").PadLeft(2,'0')).Append(color.Color.G.ToString("X").PadLeft(2,'0')).Append(color.Color.B.ToString("X").PadLeft(2, '0')).Append("_");
                }
                RgbValues = ss.ToString();
                string setNumberOfPhases = NumberOfPhases[i];
                AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 25, setNumberOfPhases, true);
                AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 26, setBrightnessLevel, true);
                AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 27, setDuration, true);
                AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 32, RgbValues, true);
                AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "Launch", "ReadSavedColorLoop", "LightingPerseus", 1, true);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=Launch, Action=ReadSavedColorLoop");
            }
        }
    }
}

/*
 * Drives the desktop performance-control screen. It shows two performance-mode buttons (Default
 * and Core) and three thermal fan-mode buttons (Quiet, Normal, Turbo), and keeps their checked and
 * enabled states consistent with the shared _currentSettings object. A user click writes the
 * chosen mode into _currentSettings, asks the fan-control model to reload settings, and logs an
 * analytics event. Settings broadcast through FanControlEvents come back in through UpdateSettings
 * and ApplySettings, which re-check the matching buttons. Choosing Core or CoolSound pins the fan
 * to Turbo and disables Quiet and Normal, while value changes raised by _currentSettings are
 * persisted through the model.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.PerformanceControlModule.Models;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Regions;

namespace IXVEVO.Omen.PerformanceControlModule.ViewModels
{
    public class PerformanceControlDesktopViewModel : PerformanceControlViewModel
    {
        PerformanceControlSettingsDT _currentSettings;
        /// <summary>
        /// Group name shared by the three thermal buttons, so they act as one mutually exclusive
        /// set, separate from the "FanModeBtn" group.
        /// </summary>
        const string ThermalControlGroup = "ThermalControlGroup";
        private CommonActionButtonViewModel _commonButtonDataContext;
        /// <summary>
        /// Built lazily on first read, routing clicks to CommonButtonClick. Only the Reset menu is
        /// offered; Apply and Discard are hidden.
        /// </summary>
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, false);
                    _commonButtonDataContext.ResetButton.MenuEnabled = true;
                    _commonButtonDataContext.ApplyButton.MenuVisibility = false;
                    _commonButtonDataContext.DiscardButton.MenuVisibility = false;
                }

                return _commonButtonDataContext;
            }
        }

        private ObservableCollection<FanModeButton<FanMode>> _thermalControlCollection;
        /// <summary>
        /// Reading this for the first time also assigns QuietModeButton, NormalModeButton and
        /// TurboModeButton as a side effect of GetThermalControlCollection.
        /// </summary>
        public ObservableCollection<FanModeButton<FanMode>> ThermalControlCollection
        {
            get
            {
                if (_thermalControlCollection == null)
                {
                    _thermalControlCollection = GetThermalControlCollection();
                }

                return _thermalControlCollection;
            }
        }

        private DelegateCommand<object> _thermalModeClickCommand;

        /// <summary>
        /// One command instance, created on first use, is shared by all three thermal buttons.
        /// </summary>
        private DelegateCommand<object> ThermalModeClickCommand =>
            _thermalModeClickCommand ?? (_thermalModeClickCommand = new DelegateCommand<object>(OnThermalFanModeClick));

        public TooltipControlViewModel TooltipPerformanceMode { get; set; }
        public TooltipControlViewModel TooltipThermalControl { get; set; }
        public TooltipControlViewModel TooltipFanSpeed { get; set; }
        public FanModeButton<FanMode> QuietModeButton { get; set; }
        public FanModeButton<FanMode> NormalModeButton { get; set; }
        public FanModeButton<FanMode> TurboModeButton { get; set; }

        /// <summary>
        /// Maps the stored mode to the value a performance button is matched against. CoolSound is
        /// returned as is; any other mode is masked with Core, so flag bits outside Core do not
        /// affect which button is checked.
        /// </summary>
        public PerformanceMode ModeButton => _currentSettings.Mode == PerformanceMode.CoolSound
            ? PerformanceMode.CoolSound
            : _currentSettings.Mode & PerformanceMode.Core;

        public PerformanceControlDesktopViewModel(IFanControlModel fanControlModel) : base(fanControlModel)
        {
            TooltipPerformanceMode = new TooltipControlViewModel(Properties.Resources.Text_PerformanceModeToolTip);
            TooltipThermalControl = new TooltipControlViewModel(Properties.Resources.Text_ThermalControlToolTip);
            TooltipFanSpeed = new TooltipControlViewModel(Properties.Resources.Text_SystemFanSpeedToolTip);

            // Every change reported by the settings object is forwarded to OnValueChanged, which
            // saves it through the fan-control model.
            _currentSettings.ValueChanged += OnValueChanged;

            // add event to prevent duplicate
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
        }

        public PerformanceControlDesktopViewModel()
        {
        }

        protected override void OnFanModeClick(object obj)
        {
            if (obj != null)
            {
                var button = (obj as RadioButton)?.DataContext as FanModeButton<PerformanceMode>;
                if (button != null)
                {
                    // Core and CoolSound allow only Turbo, so Quiet and Normal are disabled and
                    // Turbo is checked and stored.
                    if (button.Mode == PerformanceMode.Core || button.Mode == PerformanceMode.CoolSound)
                    {
                        NormalModeButton.MenuEnabled = QuietModeButton.MenuEnabled = false;
                        TurboModeButton.MenuChecked = true;
                        _currentSettings.FanMode = FanMode.Turbo;
                    }
                    else
                    {
                        // enable Quiet / Normal
                        NormalModeButton.MenuEnabled = QuietModeButton.MenuEnabled = true;
                        // set the Quiet / Normal button to correct mode
                        FanModeButton<FanMode> mode = ThermalControlCollection
                            .First(x => x.MenuChecked);
                        // First throws if no thermal button is checked. Normally Normal starts
                        // checked and ApplySettings keeps one checked.
                        _currentSettings.FanMode = mode.Mode;
                    }

                    // The UI mode is converted by the helper before storing, so
                    // _currentSettings.Mode may differ from button.Mode.
                    _currentSettings.Mode = PerformanceControlHelper.GetInnerPerformanceMode(button.Mode);

                    _fanControlModel.SendReloadSettings(true);

                    SendGA("enableMode", button.Mode.ToString());
                }
            }
        }

        /// <summary>
        /// Same settings update as OnFanModeClick, but it leaves the thermal buttons' enabled and
        /// checked states alone and does not ask the model to reload.
        /// </summary>
        protected void OnFanModeClickWithoutUiUpdate(object obj)
        {
            if (obj != null)
            {
                var button = (obj as RadioButton)?.DataContext as FanModeButton<PerformanceMode>;
                if (button != null)
                {
                    if (button.Mode == PerformanceMode.Core || button.Mode == PerformanceMode.CoolSound)
                    {
                        _currentSettings.FanMode = FanMode.Turbo;
                    }
                    else
                    {
                        var mode = ThermalControlCollection
                            .First(x => x.MenuChecked);
                        _currentSettings.FanMode = mode.Mode;
                    }

                    _currentSettings.Mode = PerformanceControlHelper.GetInnerPerformanceMode(button.Mode);

                    SendGA("enableMode", button.Mode.ToString());
                }
            }
        }


        protected virtual void OnThermalFanModeClick(object obj)
        {
            if (obj != null)
            {
                // The click parameter is the RadioButton itself; its DataContext carries the fan
                // mode. Anything else is ignored.
                var button = (obj as RadioButton)?.DataContext as FanModeButton<FanMode>;
                if (button != null)
                {
                    _currentSettings.FanMode = button.Mode;

                    _fanControlModel.SendReloadSettings(true);

                    SendGA("setThermalControl", button.Mode.ToString());
                }
            }
        }

        protected override void RegisterEvent()
        {
            // Settings published on this event are pushed back into the buttons via
            // UpdateSettings.
            FanControlEvents<PerformanceControlSettingsDT>.Instance.Subscribe(UpdateSettings);
        }

        protected override void ApplySettings()
        {
            _fanControlModel.ApplySettingsDT();
        }            

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
        }

        protected override void SendScreenviewHitGA()
        {
            // Started without awaiting, so the screen load does not wait for the analytics call.
            PerformanceControlAnalytics.PerformanceControlDesktopLoaded().ConfigureAwait(false);
        }

        /// <summary>
        /// Worked mapping: Quiet gives Cool, Normal gives System, Turbo gives Cool combined with
        /// System, and any other value falls back to System.
        /// </summary>
        private PerformanceMode FanModeToPerformanceMode(FanMode fanMode)
        {
            PerformanceMode perfMode = PerformanceMode.System;
            switch (fanMode)
            {
                case FanMode.Quiet:
                    perfMode = PerformanceMode.Cool;
                    break;
                case FanMode.Normal:
                    perfMode = PerformanceMode.System;
                    break;
                case FanMode.Turbo:
                    perfMode = PerformanceMode.Cool | PerformanceMode.System;
                    break;
            }

            return perfMode;
        }

        private async Task CommonButtonClick(object param)
        {
            // If parsing fails, action holds the enum's default value, and only Reset is acted on.
            Enum.TryParse(param as string, out KeyboardLightingConsts.CommonButtonActions action);
            switch (action)
            {
                case KeyboardLightingConsts.CommonButtonActions.Reset:
                    // Reset restores the Default performance mode with Normal fan mode, then logs
                    // and reloads like a normal click.
                    ApplySettings(PerformanceMode.Default, FanMode.Normal);
                    SendGA("resetDefault", "NA");
                    _fanControlModel.SendReloadSettings(true);
                    break;                
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Order matters: Mode must be stored before the loop below, because ModeButton is computed
        /// from _currentSettings.Mode.
        /// </summary>
        private void ApplySettings(PerformanceMode mode, FanMode fanMode)
        {
            _currentSettings.FanMode = fanMode;

            // Reading ThermalControlCollection here also ensures the three thermal button
            // properties are assigned before they are used below. An unmatched fan mode leaves the
            // current check marks unchanged.
            var button = ThermalControlCollection.FirstOrDefault(x => x.Mode == fanMode);
            if (button != null)
            {
                QuietModeButton.MenuChecked = NormalModeButton.MenuChecked = TurboModeButton.MenuChecked = false;
                button.MenuChecked = true;
            }

            _currentSettings.Mode = mode;

            foreach (var item in FanModeCollection)
            {
                // Exactly the performance button whose mode equals ModeButton becomes checked; the
                // others are cleared.
                item.MenuChecked = item.Mode == ModeButton;
            }

            // Mirrors the rule in OnFanModeClick: Core and CoolSound lock the thermal control to
            // Turbo.
            if (ModeButton == PerformanceMode.Core || ModeButton == PerformanceMode.CoolSound)
            {
                QuietModeButton.MenuEnabled = NormalModeButton.MenuEnabled = false;
                TurboModeButton.MenuChecked = true;
            }
            else
            {
                QuietModeButton.MenuEnabled = NormalModeButton.MenuEnabled = true;
            }
        }

        /// <summary>
        /// Update the UI with the given settings.
        /// </summary>
        /// <param name="settings"></param>
        private void UpdateSettings(PerformanceControlSettingsDT settings)
        {
            ApplySettings(settings.Mode, settings.FanMode);
        }


        protected void SendGA(string action, string label, long value = 0)
        {
            PerformanceControlAnalytics.PerformanceControlSendGA("PerformanceModeDesktop", action, label, value);
        }

        private void OnValueChanged(object obj, Core.Common.PowerControl.Struct.ValueChangedEventArgs data)
        {
            if (data != null)
            {
                // The value is cast to int before saving, so any fractional part is dropped.
                _fanControlModel.SaveSettings(data.Name, (int)data.Value);
            }
        }


        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Icon paths were resolved to strings when the buttons were built, so they must be
            // re-read from application resources when accessibility preferences change.
            if (e.Category == UserPreferenceCategory.Accessibility)
            {
                UpdateThermalControlCollection(ThermalControlCollection);
            }
        }

        /// <summary>
        /// Missing modes are skipped. FindResource throws if a key is absent from the application
        /// resources.
        /// </summary>
        public void UpdateThermalControlCollection(ObservableCollection<FanModeButton<FanMode>> menus)
        {
            var quietMenu = menus.FirstOrDefault(i => i.Mode == FanMode.Quiet);
            if (quietMenu != null)
            {
                quietMenu.MenuImage = Application.Current.FindResource("QuietModeIcon_unselected").ToString();
                quietMenu.MenuImagePressed = Application.Current.FindResource("QuietModeIcon_selected").ToString();
                quietMenu.MenuImageDisabled = Application.Current.FindResource("QuietModeIcon_disabled").ToString();
            }

            var normalMenu = menus.FirstOrDefault(i => i.Mode == FanMode.Normal);
            if (normalMenu != null)
            {
                normalMenu.MenuImage = Application.Current.FindResource("NormalModeIcon_unselected").ToString();
                normalMenu.MenuImagePressed = Application.Current.FindResource("NormalModeIcon_selected").ToString();
                normalMenu.MenuImageDisabled = Application.Current.FindResource("NormalModeIcon_disabled").ToString();
            }

            var turboMenu = menus.FirstOrDefault(i => i.Mode == FanMode.Turbo);
            if (turboMenu != null)
            {
                turboMenu.MenuImage = Application.Current.FindResource("TurboModeIcon_unselected").ToString();
                turboMenu.MenuImagePressed = Application.Current.FindResource("TurboModeIcon_selected").ToString();
                turboMenu.MenuImageDisabled = Application.Current.FindResource("TurboModeIcon_disabled").ToString();
            }
        }

        /// <summary>
        /// Default starts checked and Core unchecked. Descriptions come from the helper's
        /// dictionary keyed by PerformanceModeOnUI, so both keys must be present there.
        /// </summary>
        public override ObservableCollection<FanModeButton<PerformanceMode>> GetFanModeCollection()
        {
            var modeDescriptions = PerformanceControlHelper.SupportModeDescriptions;
            var defaultMenu = CreateFanModeButton(PerformanceMode.Default, true,
                Core.Common.Properties.Resources.Text_Balanced,
                modeDescriptions[PerformanceModeOnUI.Default],
                Application.Current.FindResource("DefaultModeIcon_unselected").ToString(),
                Application.Current.FindResource("DefaultModeIcon_selected").ToString(),
                Application.Current.FindResource("DefaultModeIcon_disabled").ToString(),
                "", "FanModeBtn", automationId:"BalanceModeButton");
            var coreMenu = CreateFanModeButton(PerformanceMode.Core, false,
                Core.Common.Properties.Resources.Text_Performance,
                modeDescriptions[PerformanceModeOnUI.Core],
                Application.Current.FindResource("PerformanceModeIcon_unselected").ToString(),
                Application.Current.FindResource("PerformanceModeIcon_selected").ToString(),
                Application.Current.FindResource("PerformanceModeIcon_disabled").ToString(),
                "", "FanModeBtn", automationId:"PerformanceModeButton");

            return new ObservableCollection<FanModeButton<PerformanceMode>>() { defaultMenu, coreMenu };
        }

        protected ObservableCollection<FanModeButton<FanMode>> GetThermalControlCollection()
        {
            // Quiet
            var quietMenu = CreateFanModeButton(FanMode.Quiet, false,
                Core.Common.Properties.Resources.Text_Quiet,
                "",
                Application.Current.FindResource("QuietModeIcon_unselected").ToString(),
                Application.Current.FindResource("QuietModeIcon_selected").ToString(),
                Application.Current.FindResource("QuietModeIcon_disabled").ToString(),
                "", ThermalControlGroup, automationId: "ThermalAutoQuietButton");

            // Normal
            var normalMenu = CreateFanModeButton(FanMode.Normal, true,
                Properties.Resources.Text_Normal,
                "",
                Application.Current.FindResource("NormalModeIcon_unselected").ToString(),
                Application.Current.FindResource("NormalModeIcon_selected").ToString(),
                Application.Current.FindResource("NormalModeIcon_disabled").ToString(),
                "", ThermalControlGroup, automationId: "ThermalAutoNormalButton");

            // Turbo
            var turboMenu = CreateFanModeButton(FanMode.Turbo, false,
                Properties.Resources.Text_Turbo,
                "",
                Application.Current.FindResource("TurboModeIcon_unselected").ToString(),
                Application.Current.FindResource("TurboModeIcon_selected").ToString(),
                Application.Current.FindResource("TurboModeIcon_disabled").ToString(),
                "", ThermalControlGroup, automationId: "ThermalAutoTurboButton");

            // Setting commands
            quietMenu.ModeClick = normalMenu.ModeClick = turboMenu.ModeClick = ThermalModeClickCommand;

            // Setting default data
            var collection = new ObservableCollection<FanModeButton<FanMode>>();
            collection.Add(quietMenu);
            collection.Add(normalMenu);
            collection.Add(turboMenu);

            // Exposed individually so the click and apply logic can enable, disable and check
            // specific buttons without searching the collection.
            QuietModeButton = quietMenu;
            NormalModeButton = normalMenu;
            TurboModeButton = turboMenu;

            return collection;
        }
    }
}

/*
 * Drives a lighting page's warning panel, which offers basic lighting, an external light-studio
 * app or the Windows Settings lighting control. Two helpers, both built with the lighting type and
 * the same change handler, report shared-configuration changes. Each report re-runs
 * UpdateVisibility, which sets the warning, its two message variants and the configure button. The
 * commands change helper state, launch the external app or the settings page, and record analytics
 * tagged with the lighting type.
 */
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.WindowsLighting;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using System;
using System.Threading.Tasks;
using System.Diagnostics;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class OmenLightStudioDataContext : BindableBase
    {
        string _lightingType = String.Empty;

        bool _warningPageVisible;
        /// <summary>
        /// Only one of the two warning variants is meant to show: UpdateVisibility keeps them
        /// opposite, and the light-studio variant is the one shown before the first update.
        /// </summary>
        bool _warningPageVisible_OLS = true;
        bool _warningPageVisible_WindowsLighting;

        bool _configureButtonVisible = true;

        const string LightStudioName = "AD2F1837.OMENLightStudio";

        DelegateCommand _proceedWithBasicLightingCommand;
        DelegateCommand _openOmenLightStudioCommand;
        DelegateCommand _configureWithOLSCommand;
        DelegateCommand _openWindowsLightingCommand;
        DelegateCommand _backFromWindowsLightingCommand;

        LightStudioHelper _lightStudioHelper;
        WindowsLightingHelper _windowsLightingHelper;

        /// <summary>
        /// While this is set, UpdateVisibility returns immediately. OnBackFromWindowsLighting
        /// raises it around its steps and then runs one update itself.
        /// </summary>
        bool _notToCallChange = false;

        public bool WarningPageVisible
        {
            get => _warningPageVisible;
            set => SetProperty(ref _warningPageVisible, value);
        }

        public bool WarningPageVisible_OLS
        {
            get => _warningPageVisible_OLS;
            set => SetProperty(ref _warningPageVisible_OLS, value);
        }

        public bool WarningPageVisible_WindowsLighting
        {
            get => _warningPageVisible_WindowsLighting;
            set => SetProperty(ref _warningPageVisible_WindowsLighting, value);
        }

        public bool ConfigureButtonVisible
        {
            get => _configureButtonVisible;
            set => SetProperty(ref _configureButtonVisible, value);
        }

        public bool IsLightStudioItem => _lightStudioHelper.IsLightStudioItem;

        public bool IsWindowsLightingControlEnabled => _windowsLightingHelper.IsWindowsLightingControlEnabled;

        public DelegateCommand ProceedWithBasicLightingCommand => _proceedWithBasicLightingCommand ?? (_proceedWithBasicLightingCommand = new DelegateCommand(OnProceedWithBasicLighting));

        public DelegateCommand OpenOmenLightStudioCommand => _openOmenLightStudioCommand ?? (_openOmenLightStudioCommand = new DelegateCommand(OnOpenOmenLightStudio));

        public DelegateCommand ConfigureWithOLSCommand => _configureWithOLSCommand ?? (_configureWithOLSCommand = new DelegateCommand(OnConfigureWithOmenLightStudio));

        public DelegateCommand OpenWindowsLightingCommand => _openWindowsLightingCommand ?? (_openWindowsLightingCommand = new DelegateCommand(OnOpenWindowsLighting));

        public DelegateCommand BackFromWindowsLightingCommand => _backFromWindowsLightingCommand ?? (_backFromWindowsLightingCommand = new DelegateCommand(OnBackFromWindowsLighting));

        public Action ProceedWithBasicLightingAction { get; set; }

        /// <summary>
        /// A null basicLightingAction leaves ProceedWithBasicLightingAction unset. Both helpers
        /// receive the lighting type and the same change handler.
        /// </summary>
        public OmenLightStudioDataContext(string lightingType, Action basicLightingAction)
        {
            _lightingType = lightingType;
            if (basicLightingAction != null)
            {
                ProceedWithBasicLightingAction += basicLightingAction;
            }

            _lightStudioHelper = new LightStudioHelper(lightingType, new Action(SharedConfigsChangedHandler));
            _windowsLightingHelper = new WindowsLightingHelper(lightingType, new Action(SharedConfigsChangedHandler));
        }

        /// <summary>
        /// Hides the warning and removes the light-studio item at once. The basic-lighting action
        /// then runs on a worker thread after a 500 ms delay, so it runs off the UI thread, and the
        /// analytics call below is not held back by that delay.
        /// </summary>
        private void OnProceedWithBasicLighting()
        {
            WarningPageVisible = false;
            _lightStudioHelper.RemoveLightStudioItem();

            Task.Run(async () =>
            {
                await Task.Delay(500);
                ProceedWithBasicLightingAction.Invoke();
            });

            LightStudioAnalytics.TrackProceedWithBasicLightingEvent(_lightingType);
        }

        /// <summary>
        /// An empty string from LaunchLightStudio is recorded as "success"; anything else is
        /// recorded as "error - " plus the returned text.
        /// </summary>
        private void OnOpenOmenLightStudio()
        {
            string errorMessage = LightStudioHelper.LaunchLightStudio();
            string options = errorMessage.Equals(String.Empty) ? "success" : "error - " + errorMessage;
            LightStudioAnalytics.TrackOpenLightStudioEvent(_lightingType, options);
        }

        /// <summary>
        /// Adds the item before launching, then shows the warning whether or not the launch
        /// returned an error.
        /// </summary>
        private void OnConfigureWithOmenLightStudio()
        {
            _lightStudioHelper.AddLightStudioItem();
            string errorMessage = LightStudioHelper.LaunchLightStudio();
            WarningPageVisible = true;
            string options = errorMessage.Equals(String.Empty) ? "success" : "error - " + errorMessage;
            LightStudioAnalytics.TrackOpenLightStudioEvent(_lightingType, options);
        }

        /// <summary>
        /// Reuses the basic-lighting path and then removes the Windows lighting control. The flag
        /// blocks visibility updates during both steps, so the final UpdateVisibility sees the
        /// finished state.
        /// </summary>
        private void OnBackFromWindowsLighting()
        {
            _notToCallChange = true;
            OnProceedWithBasicLighting();
            _windowsLightingHelper.RemoveControlFromWindowsLighting();
            _notToCallChange = false;
            UpdateVisibility();
        }

        private void OnOpenWindowsLighting()
        {
            // UseShellExecute lets the shell resolve the ms-settings URI and open the Settings
            // lighting page.
            Process.Start(new ProcessStartInfo("ms-settings:personalization-lighting") { UseShellExecute = true });
        }

        /// <summary>
        /// The Windows lighting control takes priority: when it is enabled, the warning shows its
        /// Windows variant and the configure button is hidden. Otherwise the light-studio variant
        /// is used. If the app is not installed, both the warning and the button are hidden. If it
        /// is installed, the button is shown and the warning appears only while the light-studio
        /// item exists.
        /// </summary>
        public void UpdateVisibility()
        {
            if (_notToCallChange)
            {
                return;
            }
            if (_windowsLightingHelper.IsWindowsLightingControlEnabled)
            {
                WarningPageVisible = true;
                WarningPageVisible_OLS = false;
                WarningPageVisible_WindowsLighting = true;
                ConfigureButtonVisible = false;
                return;
            }
            WarningPageVisible_OLS = true;
            WarningPageVisible_WindowsLighting = false;
            if (!_lightStudioHelper.IsLightStudioInstalled)
            {
                WarningPageVisible = false;
                ConfigureButtonVisible = false;
                return;
            }
            if (_lightStudioHelper.IsLightStudioItem)
            {
                WarningPageVisible = true;
            }
            else
            {
                WarningPageVisible = false;
            }
            ConfigureButtonVisible = true;
        }

        private void SharedConfigsChangedHandler()
        {
            UpdateVisibility();
        }
    }
}

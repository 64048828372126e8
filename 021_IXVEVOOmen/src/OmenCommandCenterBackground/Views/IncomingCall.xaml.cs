/*
 * Code-behind for an incoming-call view that plays an animated GIF picked to match the current
 * theme. The view model raises start and stop events, which set or reset the GIF on the
 * IncomingGif element. The GIF path is computed on Loaded and recomputed when an accessibility
 * preference changes, and at that point the animation is reset and set again with the new file.
 * _currentGifSource is null until Loaded runs, so a start event before then passes null to the
 * helper.
 */
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Enums;
using IXVEVO.Omen.OmenCommandCenterBackground.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Views
{
    public partial class IncomingCall : UserControl
    {
        private readonly IncomingCallControlViewModel _vm;
        private readonly IThemeSelector _themeSelector;

        /// <summary>
        /// One pack URI per theme variant of the same calling animation.
        /// </summary>
        private readonly string _callGifNormalSource = "pack://application:,,,/OmenCommandCenterBackground;component/Assets/receive_calling-normal.gif";
        private readonly string _callGifDarkSource = "pack://application:,,,/OmenCommandCenterBackground;component/Assets/receive_calling-high-contrast_dark.gif";
        private readonly string _callGifLightSource = "pack://application:,,,/OmenCommandCenterBackground;component/Assets/receive_calling-high-contrast_light.gif";

        private const string SOURCE_BASE = @"pack://application:,,,/OmenCommandCenterBackground;component/Assets/";
        private string _currentGifSource;

        public IncomingCall(IThemeSelector themeSelector)
        {
            InitializeComponent();
            DataContext = _vm = new IncomingCallControlViewModel();

            _themeSelector = themeSelector ?? throw new ArgumentNullException(nameof(themeSelector));

            Loaded += OnLoadedEvent;
            Microsoft.Win32.SystemEvents.UserPreferenceChanged += OnSystemUserPreferenceChanged;

            _vm.StartGifAnimation += OnStartGifAnimation;
            _vm.StopGifAnimation += OnStopGifAnimation;
        }

        /// <summary>
        /// Uses a new ThemeSelector when none is supplied.
        /// </summary>
        public IncomingCall() : this(new ThemeSelector())
        {
        }

        /// <summary>
        /// Any theme value other than the three listed falls back to the normal GIF.
        /// </summary>
        private string GetGifSource()
        {
            return _themeSelector.CurrentTheme switch
            {
                ThemesEnum.Default => _callGifNormalSource,
                ThemesEnum.Dark => _callGifDarkSource,
                ThemesEnum.Light => _callGifLightSource,
                _ => _callGifNormalSource,
            };
        }

        private void OnSystemUserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs userPreferenceArgs)
        {
            // Only the Accessibility category triggers a refresh, and ApplyTheme runs first so
            // CurrentTheme is read after it has been reapplied.
            if (userPreferenceArgs?.Category == Microsoft.Win32.UserPreferenceCategory.Accessibility)
            {
                _themeSelector.ApplyTheme();
                _currentGifSource = GetGifSource();
                // Stop the current animation and restart it with the new source (theme-dependent image colors)...
                XamlAnimatedGifHelper.ResetAnimateGifUrl(IncomingGif);
                // This sets the GIF whether or not a start event was raised earlier.
                XamlAnimatedGifHelper.SetAnimatedGifUrl(IncomingGif, _currentGifSource);
            }
        }

        private void OnLoadedEvent(object sender, RoutedEventArgs e)
        {
            // The theme is applied before the source is chosen so the GIF matches the theme in
            // effect at load.
            _themeSelector.ApplyTheme();
            _currentGifSource = GetGifSource();
        }

        private void OnStartGifAnimation(object sender, EventArgs args)
        {
            // Plays the source chosen at Loaded or at the last accessibility change.
            XamlAnimatedGifHelper.SetAnimatedGifUrl(IncomingGif, _currentGifSource);
        }

        private void OnStopGifAnimation(object sender, EventArgs args)
        {
            XamlAnimatedGifHelper.ResetAnimateGifUrl(IncomingGif);
        }
    }
}

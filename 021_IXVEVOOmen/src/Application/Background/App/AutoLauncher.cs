/*
 * Decides whether to start the app on its own, and in which mode, the first times the background
 * process runs before the app has ever been opened. AutoLaunchIfRequired is the only entry point.
 * It leaves everything untouched when the feature toggle is off or the app has already been
 * launched. Otherwise it bumps a persisted run counter, records the first-run time on the first
 * pass, and compares both against the limits in AutoLaunchConfig. The result is kept in
 * LaunchMode, and the foreground process launcher receives it unless it is NoLaunch.
 */
using System;
using IXVEVO.Omen.Application.Background.App.Utilities;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;

namespace IXVEVO.Omen.Application.Background.App
{
    internal sealed class AutoLauncher
    {
        /// <summary>
        /// Settings store that holds the run counter and the first-run timestamp between runs.
        /// </summary>
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterRegistry;
        private readonly IFeatureToggle _featureToggle;
        private readonly IOCCCommonStore _commonStore;
        private readonly IForegroundProcessLauncher _foregroundProcessLauncher;

        /// <summary>
        /// Setting names under which the counter and the timestamp are stored.
        /// </summary>
        internal readonly string _systemBootCountKeyName = "SystemBootCount";
        internal readonly string _firstBootDateTimeKeyName = "FirstSystemBootDateTime";
        /// <summary>
        /// The counter's value after the first counted run.
        /// </summary>
        private const int DEFAULT_BOOT_COUNT = 1;

        internal AutoLaunchEnum LaunchMode { get; private set; }

        public int SystemBootCount
        {
            // A missing key reads as 0, which SetRegistryKeys treats as "never counted".
            get => _omenCommandCenterRegistry.GetIntegerValue(_systemBootCountKeyName, 0);
            private set => _omenCommandCenterRegistry.SetIntegerValue(_systemBootCountKeyName, value);
        }

        public DateTime FirstSystemBootDateTime
        {
            get
            {
                // A missing key defaults to the current time formatted as a string, so it parses
                // back to roughly now. An unparsable value also yields now, which makes both time
                // checks fail.
                var hasRegistryValue = DateTime.TryParse(
                    _omenCommandCenterRegistry.GetStringValue(_firstBootDateTimeKeyName, DateTime.UtcNow.ToString()),
                    out var firstBootDateTime);
                return hasRegistryValue ? firstBootDateTime : DateTime.UtcNow;
            }
            // Stored with the default ToString format and read back with TryParse, so both depend
            // on the same culture settings.
            private set => _omenCommandCenterRegistry.SetStringValue(_firstBootDateTimeKeyName, value.ToString());
        }

        /// <summary>
        /// Builds the real Windows-registry-backed settings provider, process launcher, store and
        /// the shared feature toggle.
        /// </summary>
        public AutoLauncher()
            : this(
                new OmenCommandCenterSettingsProvider(
                    new WindowsRegistryService()),
                new ForegroundProcessLauncher(),
                new OCCCommonStore(),
                FeatureToggle.Instance)
        {
        }

        internal AutoLauncher(
            IOmenCommandCenterSettingsProvider omenCommandCenterRegistry,
            IForegroundProcessLauncher foregroundProcessLauncher,
            IOCCCommonStore commonStore,
            IFeatureToggle featureToggle)
        {
            _omenCommandCenterRegistry = omenCommandCenterRegistry ?? throw new ArgumentNullException(nameof(omenCommandCenterRegistry));
            _foregroundProcessLauncher = foregroundProcessLauncher ?? throw new ArgumentException(nameof(foregroundProcessLauncher));
            _commonStore = commonStore ?? throw new ArgumentNullException(nameof(commonStore));
            _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
        }

        /// <summary>
        /// Only runs while the app launch count is still zero. Once the app has been opened,
        /// neither the counter nor the timestamp changes.
        /// </summary>
        public void AutoLaunchIfRequired()
        {
            if (!_featureToggle.ShouldEnableAutoLaunch() || _commonStore.AppLaunchCount > 0)
            {
                return;
            }

            // Must run before SetLaunchMode, because the checks read the values written here.
            SetRegistryKeys();

            LaunchMode = SetLaunchMode();

            if (LaunchMode != AutoLaunchEnum.NoLaunch)
            {
                _foregroundProcessLauncher.LaunchForegroundProcess(LaunchMode);
            }
        }

        /// <summary>
        /// The full app launch needs both the run count and the elapsed time. The tray launch needs
        /// only the number of days since the first run. Example: on the very first pass
        /// SetRegistryKeys has just stored count 1 and time now, so a tray launch is chosen only if
        /// the day minimum is zero.
        /// </summary>
        private AutoLaunchEnum SetLaunchMode()
        {
            if (HasSystemBootCountRequirementBeenMet() && HasTimeAfterFirstSystemBootRequirementBeenMet())
            {
                return AutoLaunchEnum.LaunchApp;
            }

            if (HasDaysAfterFirstSystemBootRequirementBeenMet())
            {
                return AutoLaunchEnum.LaunchSystemTray;
            }

            return AutoLaunchEnum.NoLaunch;
        }

        private bool HasSystemBootCountRequirementBeenMet() =>
            SystemBootCount >= AutoLaunchConfig.MinimumSystemBoots;

        /// <summary>
        /// Compares against UtcNow, matching the UTC time written by SetRegistryKeys.
        /// </summary>
        private bool HasTimeAfterFirstSystemBootRequirementBeenMet() =>
            FirstSystemBootDateTime.Add(AutoLaunchConfig.MinimumTimeSpanFromFirstSystemBoot) <= DateTime.UtcNow;

        private bool HasDaysAfterFirstSystemBootRequirementBeenMet() =>
            FirstSystemBootDateTime.AddDays(AutoLaunchConfig.MinimumDaysSinceFirstSystemBoot) <= DateTime.UtcNow;

        private void SetRegistryKeys()
        {
            // Example: a stored 0 becomes 1 and stamps the first time, while a stored 4 becomes 5.
            // The increment reads the setting and writes it back.
            if (SystemBootCount == 0)
            {
                SystemBootCount = DEFAULT_BOOT_COUNT;
                FirstSystemBootDateTime = DateTime.UtcNow;
            }
            else
            {
                SystemBootCount++;
            }
        }
    }
}

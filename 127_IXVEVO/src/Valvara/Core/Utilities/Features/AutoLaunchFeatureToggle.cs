/*
 * Works out whether auto-launch should be offered on this machine by combining a global on/off
 * lookup with device, language and country lists read from configuration. The constructor copies
 * the four list references and starts one thread-pool task, and consumers await IsEnabledTask for
 * the answer. The checks are chained with short-circuit &&, so a later check and its log line run
 * only when the earlier ones pass. The country check is the only asynchronous one and runs last.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class AutoLaunchFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private readonly IPolicyAccess _policyAccess;
        private ISystemInfoUtil SystemInfoUtil { get; }
        private ICollection<string> AutoLaunchSupportedDevices { get; set; }
        private ICollection<string> AutoLaunchEnabledLanguages { get; set; }
        private ICollection<string> AutoLaunchEnabledCountries { get; set; }
        private ICollection<string> AutoLaunchEnabledDeviceModels { get; set; }

        // supported platforms constants
        private readonly string _valvara = "PC_VALVARA";
        private readonly string _pavillion = "PAVILION";
        private readonly string _hpOther = "HP_OTHER";
        private readonly string _otherDevice = "OTHER";
        public AutoLaunchFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            _policyAccess = policyAccess;
            SystemInfoUtil = systemInfoUtil;
            // The list references are read once here, and the task reads these properties rather
            // than configAccess.
            AutoLaunchSupportedDevices = configAccess.AutoLaunchSupportedDevices;
            AutoLaunchEnabledLanguages = configAccess.AutoLaunchEnabledLanguages;
            AutoLaunchEnabledCountries = configAccess.AutoLaunchEnabledCountries;
            AutoLaunchEnabledDeviceModels = configAccess.AutoLaunchEnabledDeviceModels;
            // Started last, after every list and collaborator is assigned, since the task reads
            // all of them.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        /// <summary>
        /// Used to asynchronously get a value indicating whether the feature it is enabled.
        /// </summary>
        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>
            {
                // The global check runs first. A device then passes if it falls in a supported
                // category or its DeviceType is listed by model, and its OS language must also be
                // listed. Example: supported list {"OTHER"}, but the OS language is not in the
                // language list, gives false, and the country is never fetched.
                var isEnabled = !(_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.AUTO_LAUNCH_FEATURE, isDisabledDefault, isDisabledForProduction))
                && (IsUsingAutoLaunchSupportedDevice() || IsDeviceModelEnabledForAutoLaunch())
                && IsDeviceLanguageEnabledForAutoLaunch();

                // Awaited only when everything else passed, so the policy country lookup is
                // skipped for devices already ruled out.
                if (isEnabled)
                    isEnabled=await IsDeviceCountryEnabledForAutoLaunch();

                return isEnabled;
            });
        }

        /// <summary>
        /// Matches the device against the supported-device list: a Valvara or Pavilion IXVEVO
        /// entry, any IXVEVO device via HP_OTHER, or any device at all via OTHER.
        /// </summary>
        private bool IsUsingAutoLaunchSupportedDevice()
        {
            // Inside this branch each match returns at once, and a miss falls through to the OTHER
            // check below. Example: IsHp true, IsOmen false, IsPavilion true and a list of only
            // {"PC_VALVARA"} gives no match here, so the result is false.
            if (SystemInfoUtil.IsHp)
            {
                if (SystemInfoUtil.IsOmen && AutoLaunchSupportedDevices.Contains(_valvara))
                {
                    return true;
                }
                if (SystemInfoUtil.IsPavilion && AutoLaunchSupportedDevices.Contains(_pavillion))
                {
                    return true;
                }
                if (AutoLaunchSupportedDevices.Contains(_hpOther))
                {
                    return true;
                }
            }
            // Non-IXVEVO devices, and IXVEVO devices with no matching IXVEVO entry, still pass
            // when OTHER is in the list.
            return AutoLaunchSupportedDevices.Contains(_otherDevice);
        }

        private bool IsDeviceLanguageEnabledForAutoLaunch()
        {
            // Matching is whatever Contains does on the configured collection, so the entries must
            // match the exact string GetCurrentLanguageFromOS returns.
            var deviceLanguage = SystemInfoUtil.GetCurrentLanguageFromOS();
            var isLanguageEnabled = AutoLaunchEnabledLanguages.Contains(deviceLanguage);
            CoreUtilitiesLogger.LogInfo($"{nameof(AutoLaunchFeatureToggle)}.{nameof(IsDeviceLanguageEnabledForAutoLaunch)}: {nameof(deviceLanguage)}={deviceLanguage}; {nameof(isLanguageEnabled)}={isLanguageEnabled}");
            return isLanguageEnabled;
        }

        private async Task<bool> IsDeviceCountryEnabledForAutoLaunch()
        {
            // The country code is looked up as returned, with no case change.
            var deviceCountry =  await _policyAccess.GetCountryCodeAsync();
            var isCountryEnabled = AutoLaunchEnabledCountries.Contains(deviceCountry);
            CoreUtilitiesLogger.LogInfo($"{nameof(AutoLaunchFeatureToggle)}.{nameof(IsDeviceCountryEnabledForAutoLaunch)}: {nameof(deviceCountry)}={deviceCountry}; {nameof(isCountryEnabled)}={isCountryEnabled}");
            return isCountryEnabled;
        }

        private bool IsDeviceModelEnabledForAutoLaunch()
        {
            // Because this check is OR-ed with IsUsingAutoLaunchSupportedDevice, a listed model
            // qualifies even when no category matches.
            var deviceModel = SystemInfoUtil.DeviceType;
            var isModelEnabled = AutoLaunchEnabledDeviceModels.Contains(deviceModel);
            CoreUtilitiesLogger.LogInfo($"{nameof(AutoLaunchFeatureToggle)}.{nameof(IsDeviceModelEnabledForAutoLaunch)}: {nameof(deviceModel)}={deviceModel}; {nameof(isModelEnabled)}={isModelEnabled}");
            return isModelEnabled;
        }

        /// <summary>
        /// Both false, and both are passed to the handler as the default arguments for
        /// AUTO_LAUNCH_FEATURE.
        /// </summary>
        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}

/*
 * Reads and writes per-user registry values for the Omen AI global toggle and its info tooltip
 * under the Omen settings subkey in HKEY_CURRENT_USER. The getters return a stored value when one
 * exists and otherwise create it with a default, while the setter overwrites the toggle. The
 * constructor subscribes to HideAnnouncementDialogEvent, so hiding the announcement keyed
 * OmenAIToggle records the tooltip as shown. Each call opens the subkey, creating it if needed,
 * and disposes it afterwards.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.UI.Common.Events;
using Microsoft.Win32;
using Prism.Events;
using System;
using System.Linq;
using System.Security.AccessControl;
using static IXVEVO.Omen.Features.Services.Games.Common.Utils.GameLauncherStatics;

namespace IXVEVO.Omen.Features.Services.Games.Common.Utils
{
    public class OmenAIToggleHelper: IOmenAIToggleHelper
    {
        private readonly IEventAggregator _eventAggregator;

        public OmenAIToggleHelper(IRegistryService registryService,
            IEventAggregator eventAggregator)
        {
            RegistryService = registryService;
            _eventAggregator = eventAggregator;
            // The subscription ties tooltip tracking to this instance; the handler runs for every
            // announcement key but acts only on OmenAIToggle.
            _eventAggregator.GetEvent<HideAnnouncementDialogEvent>().Subscribe(OnHideAnnouncementDialog);
        }

        private IRegistryService RegistryService { get; }

        public bool GetOrCreateOmenAIGlobalToggleRegistryKeyValue()
        {
            // Value names are matched ignoring case before reading, so an existing value is never
            // overwritten with the default.
            using (var settingsSubkey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, Microsoft.Win32.RegistryHive.CurrentUser))
            {
                //value exists, return value
                if (settingsSubkey.GetValueNames().Contains(OmenAIGlobalToggle, StringComparer.OrdinalIgnoreCase))
                    return settingsSubkey.GetBooleanValue(OmenAIGlobalToggle, OmenAIGlobalToggleDefaultValue);

                //check if this is first run
                var isFirstRun = settingsSubkey.GetBooleanValue(FirstRunRegistryKey, true);
                // With OmenAIGlobalToggleDefaultValue false the result is always false, because
                // FirstRun true (or absent, read as true) gives true && false = false. Only if the
                // default became true would a first run create true and later runs create false.
                var value = isFirstRun && OmenAIGlobalToggleDefaultValue;
                // value does not exist yet, create using default value
                this.LogInfo($"No OmenAIGlobalToggle key present. Creating key with value: {value}.");
                // The value is written before returning, so later calls take the existing-value
                // branch.
                settingsSubkey.SetBooleanValue(OmenAIGlobalToggle, value);
                return value;
            }
        }

        public bool GetOrCreateOmenAIToggleInfoTooltipShownRegistryKeyValue()
        {
            // Same get-or-create pattern for the tooltip flag: an existing value is read with
            // false as the fallback, and a missing one is created as false.
            using (var settingsSubkey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, Microsoft.Win32.RegistryHive.CurrentUser))
            {
                //value exists, return value
                if (settingsSubkey.GetValueNames().Contains(OmenAIToggleInfoTooltipShown, StringComparer.OrdinalIgnoreCase))
                    return settingsSubkey.GetBooleanValue(OmenAIToggleInfoTooltipShown, OmenAIGlobalToggleDefaultValue);

                // value does not exist yet, create using default value
                this.LogInfo("No OmenAIToggleInfoTooltipShown key present. Creating key with value: false.");
                settingsSubkey.SetBooleanValue(OmenAIToggleInfoTooltipShown, false);
                return false;
            }
        }

        public void SetOmenAIGlobalToggleRegistryKeyValue(bool value)
        {
            using (var settingsSubkey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, Microsoft.Win32.RegistryHive.CurrentUser))
            {
                // Overwrites the value whether or not it exists and publishes no event; callers
                // such as OmenAIStateManager publish their own.
                settingsSubkey.SetBooleanValue(OmenAIGlobalToggle, value);
            }
        }

        private void OnHideAnnouncementDialog(string key)
        {
            if (key == OmenAIToggle)
            {
                // Only ever sets true, and nothing here sets the tooltip flag back to false once
                // it is shown.
                SetOmenAIToggleInfoTooltipShownRegistryKeyValue();
            }
        }
        private void SetOmenAIToggleInfoTooltipShownRegistryKeyValue()
        {
            using (var settingsSubkey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, Microsoft.Win32.RegistryHive.CurrentUser))
            {
                settingsSubkey.SetBooleanValue(OmenAIToggleInfoTooltipShown, true);
            }
        }
    }
}

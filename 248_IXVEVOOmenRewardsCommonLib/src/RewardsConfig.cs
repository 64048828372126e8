/*
 * Builds the list of rewards events a device may report, and loads the remote rewards config that
 * decides which events are enabled or disabled. The device flags given to the constructor choose
 * which fixed event sets join the standard set. Optional features add or remove single events at
 * run time, and SetDisabledEvents installs a block list that CurrentlySupportedEvents applies
 * last. Config reads all go through one static, lazily built RewardsConfigAccess, so every
 * instance shares the same downloaded config and its cache. GetSupportedEvents and the
 * parameterless SetDisabledEvents each load that config first if none is held yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib.Config;
using IXVEVO.Omen.RewardsCommonLib.Extensions;
using IXVEVO.Omen.RewardsCommonLib.Models;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.RewardsCommonLib
{
    public class RewardsConfig
    {
        /// <summary>
        /// Both flags are fixed for the life of the instance. Both may be true, in which case both
        /// device-specific sets are included and GetSupportedEvents keeps events enabled for
        /// either.
        /// </summary>
        public RewardsConfig(bool isOmen, bool isPavilionGaming)
        {
            _isOmen = isOmen;
            _isPavilionGaming = isPavilionGaming;
        }

        private readonly bool _isOmen;
        private readonly bool _isPavilionGaming;

        /// <summary>
        /// Filled by SetOptionalFeatureSupport, and listed after the standard set in
        /// DeviceSupportedEvents. Adding an event that is already in the standard set makes it
        /// appear twice there.
        /// </summary>
        private readonly HashSet<string> _additionalDetectedDeviceSupportedEvents = new HashSet<string>();

        /// <summary>
        /// Exposed as a live set, so any code holding it can add or remove games; nothing in this
        /// class changes it.
        /// </summary>
        public HashSet<string> CurrentlySupportedGameList { get; } = new HashSet<string>();

        /// <summary>
        /// Photon and Reactor events are already here, so turning them off through
        /// SetOptionalFeatureSupport removes them from this set as well as the optional set.
        /// </summary>
        private readonly HashSet<string> _standardDeviceSupportedEvents = new HashSet<string>
        {
            RewardsSupportedEvents.OmenCommandCenterLaunchedEvent,
            RewardsSupportedEvents.OmenCommandCenterUseTimedEvent,
            RewardsSupportedEvents.OmenCommandCenterMacroCreatedEvent,
            RewardsSupportedEvents.OmenCommandCenterMacroAssignedEvent,
            RewardsSupportedEvents.AdjustMindframeCoolingOptionsEvent,
            RewardsSupportedEvents.ConnectTwoDifferentOmenAccessoriesEvent,
            RewardsSupportedEvents.OmenReactorUseTimedEvent,
            RewardsSupportedEvents.OmenPhotonUseTimedEvent,
            RewardsSupportedEvents.GameLauncherLaunchGameEvent,
            RewardsSupportedEvents.ImageGalleyLikeEvent,
            RewardsSupportedEvents.ImageGalleySetAsBackgroundEvent,
            RewardsSupportedEvents.ImageGalleyDownloadEvent,
            RewardsSupportedEvents.ClaimPrizeEvent
        };

        /// <summary>
        /// Included in DeviceSupportedEvents only when _isOmen is true.
        /// </summary>
        private readonly HashSet<string> _omenDeviceSpecificupportedEvents = new HashSet<string>
        {
            RewardsSupportedEvents.GameStreamForPcTimedEvent,
            RewardsSupportedEvents.GameStreamForAndroidTimedEvent,
            RewardsSupportedEvents.GameStreamForIosTimedEvent,
            RewardsSupportedEvents.GameStreamRunDiagnosticsEvent,
            RewardsSupportedEvents.OmenCommandCenterOnAndroidMobileEvent,
            RewardsSupportedEvents.OmenCommandCenterOnIosMobileEvent,
            RewardsSupportedEvents.NetworkBoosterAssignPriortizationEvent
        };

        /// <summary>
        /// Included in DeviceSupportedEvents only when _isPavilionGaming is true.
        /// </summary>
        private readonly HashSet<string> _pavilionGamingDeviceSpecificupportedEvents = new HashSet<string>
        {
            RewardsSupportedEvents.PavilionGamingChallengeJoinedEvent
        };

        /// <summary>
        /// Replaced as a whole, never edited in place, by SetDisabledEvents(IDictionary). It starts
        /// empty, so nothing is blocked before the config is read.
        /// </summary>
        private HashSet<string> CurrentlyDisabledList { get; set; } = new HashSet<string>();

        /// <summary>
        /// Games come first, then device events. Every copy of a disabled name is removed from the
        /// list.
        /// </summary>
        public string[] CurrentlySupportedEvents
        {
            // Built fresh on each read, so changes to the games, the optional features or the
            // disabled list show up the next time it is read.
            get
            {
                var deviceSupportedEvents = DeviceSupportedEvents;
                List<string> result = new List<string>(deviceSupportedEvents.Length + CurrentlySupportedGameList.Count);
                if (CurrentlySupportedGameList.Count > 0)
                {
                    result.AddRange(CurrentlySupportedGameList);
                }
                if (deviceSupportedEvents.Length > 0)
                {
                    result.AddRange(deviceSupportedEvents);
                }
                // Disabled names are removed after both parts are joined, so a name is matched
                // whether it is a game or a device event. If the list holds ClaimPrizeEvent, both
                // the standard copy and any copy added as an optional feature are removed.
                foreach (string item in CurrentlyDisabledList)
                {
                    result.RemoveAll(e => e == item);
                }
                return result.ToArray();
            }
        }

        public string[] DeviceSupportedEvents
        {
            // Sizes the array to the exact sum of the sets that apply, then fills it in this
            // order: standard, optional, the _isOmen set, the _isPavilionGaming set. With _isOmen
            // true, _isPavilionGaming false and no optional features, that is 13 + 0 + 7 = 20
            // entries; enabling intelligent overclocking makes it 21.
            get
            {
                int index = 0;
                var totalEventsSize = _standardDeviceSupportedEvents.Count + _additionalDetectedDeviceSupportedEvents.Count +
                                     (_isOmen ? _omenDeviceSpecificupportedEvents.Count : 0) + (_isPavilionGaming ? _pavilionGamingDeviceSpecificupportedEvents.Count : 0);
                var allSupportedEvents = new string[totalEventsSize];

                for (int i = 0; i < _standardDeviceSupportedEvents.Count; ++i)
                {
                    // Within each set the order is the HashSet's enumeration order; ElementAt
                    // walks the set from its start for each index.
                    allSupportedEvents[index++] = _standardDeviceSupportedEvents.ElementAt(i);
                }

                for (int i = 0; i < _additionalDetectedDeviceSupportedEvents.Count; ++i)
                {
                    allSupportedEvents[index++] = _additionalDetectedDeviceSupportedEvents.ElementAt(i);
                }

                if (_isOmen)
                {
                    for (int i = 0; i < _omenDeviceSpecificupportedEvents.Count; ++i)
                    {
                        allSupportedEvents[index++] = _omenDeviceSpecificupportedEvents.ElementAt(i);
                    }
                }


                if (_isPavilionGaming)
                {
                    for (int i = 0; i < _pavilionGamingDeviceSpecificupportedEvents.Count; ++i)
                    {
                        allSupportedEvents[index++] = _pavilionGamingDeviceSpecificupportedEvents.ElementAt(i);
                    }
                }


                return allSupportedEvents;
            }
        }

        /// <summary>
        /// Created on first use and shared by every RewardsConfig instance and by the static
        /// getters, so the downloaded config is cached for the whole process unless a refresh is
        /// forced.
        /// </summary>
        private static readonly Lazy<RewardsConfigAccess> _rewardsConfigAccess = new Lazy<RewardsConfigAccess>(() =>
            new RewardsConfigAccess(new HttpRequestRewardsConfigSource(RewardsConstants.REWARDS_CONFIG_FILE_NAME,
                new OCCCommonStore())));

        /// <summary>
        /// Each of these reads one top-level key. GetInitRewards and GetRewardsPart fall back to an
        /// empty string and GetMinAge to DEFAULT_MIN_AGE when the config or the key is missing.
        /// </summary>
        public static Task<string> GetInitRewards() => _rewardsConfigAccess.Value.GetInitRewards();

        public static Task<int> GetMinAge() => _rewardsConfigAccess.Value.GetMinAge();

        public static Task<string> GetRewardsPart() => _rewardsConfigAccess.Value.GetRewardsPart();

        /// <summary>
        /// OverclockingIntelligentActivateEvent is not in the standard set, so it is listed only
        /// while it is enabled here.
        /// </summary>
        public void EnableIntelligentOverclockingEventsForRewards(bool isSupported)
        {
            SetOptionalFeatureSupport(RewardsSupportedEvents.OverclockingIntelligentActivateEvent, isSupported);
        }

        /// <summary>
        /// OmenPhotonUseTimedEvent and OmenReactorUseTimedEvent start in the standard set. After a
        /// false, passing true brings them back through the optional set rather than the standard
        /// one.
        /// </summary>
        public void EnablePhotonEventsForRewards(bool isSupported)
        {
            SetOptionalFeatureSupport(RewardsSupportedEvents.OmenPhotonUseTimedEvent, isSupported);
        }

        public void EnableReactorEventsForRewards(bool isSupported)
        {
            SetOptionalFeatureSupport(RewardsSupportedEvents.OmenReactorUseTimedEvent, isSupported);
        }

        /// <summary>
        /// With forceRefresh true, the config is downloaded again before REWARDS_ENABLE_EVENT is
        /// read. Returns null if that section is absent, and an empty sequence if anything here
        /// throws.
        /// </summary>
        public async Task<IEnumerable<RewardsConfigEvent>> GetSupportedEvents(bool forceRefresh = false)
        {
            try
            {
                await _rewardsConfigAccess.Value.GetConfigAsync(forceRefresh).ConfigureAwait(false);
                var configEvents =
                    await _rewardsConfigAccess.Value.GetEnabledEvents<RewardsConfigEvent[]>()
                        .ConfigureAwait(false);
                // An event is kept if it is enabled for any flag the device has; a device with
                // neither flag is matched only on IsOtherDeviceEnabled. Where is lazy, so the test
                // runs when the caller enumerates the result.
                return configEvents?.Where((supportedEvent) =>
                        (_isOmen && supportedEvent.IsOmenEnabled) || (_isPavilionGaming && supportedEvent.IsPavilionGamingEnabled) ||
                        (!_isOmen && !_isPavilionGaming && supportedEvent.IsOtherDeviceEnabled));
            }
            catch (Exception error)
            {
                this.LogError($@"{nameof(RewardsConfig)}::{nameof(GetSupportedEvents)} - Exception: " + error.Message);
                return Enumerable.Empty<RewardsConfigEvent>();
            }
        }

        /// <summary>
        /// Reads REWARDS_DISABLE_EVENT as an array of dictionaries, merges them into one and
        /// installs the result. If the section is missing, the merged dictionary is empty and every
        /// event is enabled again.
        /// </summary>
        public async Task SetDisabledEvents()
        {
            var disableEvents = await _rewardsConfigAccess.Value
                .GetDisableEvents<IDictionary<string, string>[]>()
                .ConfigureAwait(false);

            SetDisabledEvents(Flatten(disableEvents));
        }

        /// <summary>
        /// Only names whose value equals REWARDS_VERSION are disabled: with {A: "1", B: "2"}, only
        /// A is blocked. A null argument clears the list.
        /// </summary>
        public void SetDisabledEvents(IDictionary<string, string> disabledEvents)
        {
            var disabledList = new HashSet<string>();

            if (disabledEvents != null)
            {
                foreach (var disabledEvent in disabledEvents)
                {
                    if (RewardsConstants.REWARDS_VERSION.Equals(disabledEvent.Value))
                    {
                        disabledList.Add(disabledEvent.Key);
                    }
                }
            }

            CurrentlyDisabledList = disabledList;
        }

        /// <summary>
        /// Adding twice has no extra effect because the target is a set. Removing also takes the
        /// event out of the standard set, so a standard event can be switched off, but switching it
        /// on again puts it only in the optional set.
        /// </summary>
        public void SetOptionalFeatureSupport(string optionalFeature, bool isSupported)
        {
            if (isSupported)
            {
                _additionalDetectedDeviceSupportedEvents.Add(optionalFeature);
            }
            else
            {
                _additionalDetectedDeviceSupportedEvents.Remove(optionalFeature);
                _standardDeviceSupportedEvents.Remove(optionalFeature);
            }
        }

        /// <summary>
        /// Merges the dictionaries in array order into a new dictionary using the Merge extension.
        /// A null array gives an empty dictionary.
        /// </summary>
        private static IDictionary<string, TResult> Flatten<TResult>(IDictionary<string, TResult>[] configValues)
        {
            var result = new Dictionary<string, TResult>();
            if (configValues != null)
            {
                for (int i = 0; i < configValues.Length; ++i)
                {
                    result.Merge(configValues[i]);
                }
            }

            return result;
        }
    }
}

using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVEVO.Omen.RewardsModule.Utilities
{
    /// <summary>
    /// Rewards Store
    /// </summary>
    public class RewardsStore : OCCCommonStore
    {
        internal const string VIEWED_REWARDS_KEY = "ViewedRewards";
        internal const string HAS_SEEN_REWARDS_KEY = "HasSeenRewards";
        internal const string REWARDS_ONBOARDING_COMPLETED_KEY = "RewardsOnboardingCompleted";

        /// <summary>
        /// Limit that we can save the last N number of viewed rewards
        /// </summary>
        public int MaxViewed { get; set; } = 1000;

        /// <summary>
        /// Constructor
        /// </summary>
        public RewardsStore()
        {
        }

        /// <summary>
        /// Viewed Rewards
        /// </summary>
        public HashSet<string> ViewedRewards
        {
            get
            {
                var str = OmenCommandCenterSettingsProvider.GetStringValue(VIEWED_REWARDS_KEY);
                // A null result from the deserializer becomes an empty set below, so callers
                // always get a set and never null.
                var rtn = JsonConvert.DeserializeObject<HashSet<string>>(str);
                if (rtn == null)
                {
                    rtn = new HashSet<string>();
                }
                return rtn;
            }
        }

        /// <summary>
        /// Set once the rewards dashboard has been shown, so its tutorial opens by itself only on the first visit
        /// </summary>
        public bool HasSeenRewards
        {
            get => ReadValueFromReg(HAS_SEEN_REWARDS_KEY, false);
            set => WriteValueToReg(HAS_SEEN_REWARDS_KEY, value);
        }

        /// <summary>
        /// Set once the Versus account step of the rewards onboarding has finished
        /// </summary>
        public bool RewardsOnboardingCompleted
        {
            get => ReadValueFromReg(REWARDS_ONBOARDING_COMPLETED_KEY, false);
            set => WriteValueToReg(REWARDS_ONBOARDING_COMPLETED_KEY, value);
        }

        /// <summary>
        /// Add viewed reward
        /// </summary>
        /// <param name="id"></param>
        public void AddViewedReward(string id)
        {
            var str = OmenCommandCenterSettingsProvider.GetStringValue(VIEWED_REWARDS_KEY);
            // This reads the stored list as a List rather than a HashSet so that insertion order
            // is kept and trimming can drop the oldest ids first.
            var rtn = JsonConvert.DeserializeObject<List<string>>(str);
            if (rtn == null)
            {
                rtn = new List<string>();
            }

            // At the limit, this drops the oldest Count - MaxViewed + 1 entries so that the list
            // holds MaxViewed entries after the add. With MaxViewed 1000 and 1000 stored, only
            // index 0 is removed, leaving 999 before the new id makes 1000.
            if (rtn.Count >= MaxViewed)
            {
                for (int i = rtn.Count - MaxViewed; i >= 0; i--)
                {
                    rtn.RemoveAt(i);
                }
            }

            // The id is appended even if it is already stored. The list can hold duplicates, but
            // ViewedRewards collapses them when it reads the data as a set.
            rtn.Add(id);
            OmenCommandCenterSettingsProvider.SetStringValue(VIEWED_REWARDS_KEY, JsonConvert.SerializeObject(rtn));
        }

        /// <summary>
        /// Clear all previously viewed rewards
        /// </summary>
        public void ClearViewedRewards()
        {
            // This stores an empty JSON array, which both the set reader and the list reader load
            // as empty.
            OmenCommandCenterSettingsProvider.SetStringValue(VIEWED_REWARDS_KEY, JsonConvert.SerializeObject(new HashSet<string>()));
        }
    }
}

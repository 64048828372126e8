namespace IXVEVO.Omen.Core.Utilities
{
    public partial class OCCCommonStore
    {
        /// <summary>
        /// Reads a yes/no setting of a derived store; a missing value gives defaultValue.
        /// </summary>
        protected bool ReadValueFromReg(string keyName, bool defaultValue)
        {
            return OmenCommandCenterSettingsProvider.GetBooleanValue(keyName, defaultValue);
        }

        /// <summary>
        /// Writes a yes/no setting of a derived store.
        /// </summary>
        protected void WriteValueToReg(string keyName, bool value)
        {
            OmenCommandCenterSettingsProvider.SetBooleanValue(keyName, value);
        }

        /// <summary>
        /// Set once the user has dismissed the rewards banner of the main window.
        /// </summary>
        public bool RewardsBannerAcknowledged
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue("RewardsBannerAcknowledged", false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue("RewardsBannerAcknowledged", value);
        }

        /// <summary>
        /// Set once the user has seen the rewards pages.
        /// </summary>
        public bool RewardsSeen
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue("RewardsSeen", false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue("RewardsSeen", value);
        }
    }
}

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
    }
}

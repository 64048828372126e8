namespace IXVEVO.Omen.DraxSettingModule.Models
{
    /// <summary>
    /// IDraxSettingControlModel
    /// </summary>
    public interface IDraxSettingControlModel
    {
        /// <summary>
        /// SetAutoLaunchValue
        /// </summary>
        void SetAutoLaunchValue(string value);

        /// <summary>
        /// GetAutoLaunchValue;
        /// </summary>
        bool GetAutoLaunchValue();
    }
}

using IXVEVO.Omen.Core.UI.Common.Events;

namespace IXVEVO.Omen.MacrosModule.Models
{
    /// <summary>
    /// Screen names sent as custom dimension 19 with the macro page's usage tracking.
    /// </summary>
    public enum EnumHPACustomDimScreen
    {
        Macros,
        MacrosControl
    }

    /// <summary>
    /// App rating conditions met on the macro page, numbered as AppRatingConditionType
    /// (a saved macro counts as a hardware setting, as in the accessory macro creator).
    /// </summary>
    public enum EnumAppRatingCondition
    {
        MacroSave = (int)AppRatingConditionType.Hardware
    }
}

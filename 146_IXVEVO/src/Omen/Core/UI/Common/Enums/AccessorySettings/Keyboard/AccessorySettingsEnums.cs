/*
 * Settings enumerations in two namespaces: keyboard setting kinds, and the mouse lift-off
 * distance, Low (0) or High (1).
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Keyboard
{
    public enum SettingTypes
    {
        KeyEncryption,
        GameMode
    }
}

namespace IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Mouse
{
    public enum LiftoffDistance
    {
        Low,
        High
    }
}

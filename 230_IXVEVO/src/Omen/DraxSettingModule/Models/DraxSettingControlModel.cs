/*
 * Stores the auto-launch flag as a string value under the module's current-user registry key;
 * reading it creates the key if needed and writes True when no value exists yet.
 */
using Microsoft.Win32;

namespace IXVEVO.Omen.DraxSettingModule.Models
{
    public class DraxSettingControlModel : IDraxSettingControlModel
    {
        public void SetAutoLaunchValue(string value)
        {
            using (var openKey = Registry.CurrentUser.CreateSubKey(DraxSettingConsts.KeyDraxSetting))
            {
                openKey.SetValue(DraxSettingConsts.AutoLaunchEnable, value, RegistryValueKind.String);
                openKey.Close();
            }
        }

        public bool GetAutoLaunchValue()
        {
            using (var openKey = Registry.CurrentUser.CreateSubKey(DraxSettingConsts.KeyDraxSetting))
            {
                // An absent value comes back as the empty-string default; bool.Parse then accepts
                // only True or False in any letter case and throws FormatException on anything
                // else.
                var result = (string)openKey.GetValue(DraxSettingConsts.AutoLaunchEnable, string.Empty);
                if (string.IsNullOrEmpty(result))
                {
                    result = bool.TrueString;
                    SetAutoLaunchValue(result);
                }
                openKey.Close();
                return bool.Parse(result);
            }
        }
    }
}

/*
 * Loads the assigned and unassigned key-name text styles once from the running application's
 * resources; each is null if its resource is not a Style.
 */
using System.Windows;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Models
{
    public class Consts
    {
        public static readonly Style PkeyUnassignTextStyle = Application.Current.Resources["KeyboardMacrokeyNameStyleV2"] as Style;
        public static readonly Style PkeyAssignTextStyle = Application.Current.Resources["KeyboardMacrokeyAssignStyleV2"] as Style;
    }
}

/*
 * Holds action-source tag strings and two text styles read from the running application's
 * resources.
 */
using System.Windows;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models
{
    public class Constants
    {
        public const string ActionFrom_MacroList = "MacroList";
        public const string ActionFrom_ContextMenu = "ContextMenu";
        /// <summary>
        /// Read once during type initialization, so Application.Current must be non-null by then; a
        /// missing key or non-Style resource yields null.
        /// </summary>
        public static readonly Style PkeyUnassignTextStyle = Application.Current.Resources["KeyboardMacrokeyNameStyle"] as Style;
        public static readonly Style PkeyAssignTextStyle = Application.Current.Resources["KeyboardMacrokeyAssignStyle"] as Style;
    }
}

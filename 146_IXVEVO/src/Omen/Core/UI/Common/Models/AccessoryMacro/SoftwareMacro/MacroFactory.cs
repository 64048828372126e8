/*
 * Maps a macro item to a runnable macro: Launcher gives a LaunchMacro, Text gives a TextMacro, and
 * a null item or any other type gives null. Both get an empty key name, so their EventCodeTag is
 * empty.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro
{
    public class MacroFactory
    {
        public static IMacro CreateMacro(AccessoryMacroItem item)
        {
            if (item == null)
                return null;

            if (item.MacroType == AccessoryMacroType.Launcher)
            {
                return new LaunchMacro(item, string.Empty);
            }
            else if (item.MacroType == AccessoryMacroType.Text)
            {
                return new TextMacro(item, string.Empty);
            }

            return null;
        }
    }
}

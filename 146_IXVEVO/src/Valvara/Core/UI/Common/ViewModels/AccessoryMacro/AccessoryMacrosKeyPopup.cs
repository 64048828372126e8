/*
 * A plain holder that groups the popup's title, new, edit and assign menu items with the macro
 * item they concern and the mouse or keyboard key the popup belongs to.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro
{
    public class AccessoryMacrosKeyPopup 
    {        
        public MenuItem PopupTitleMenuItem { get; set; }

        public MenuItem PopupNewMenuItem { get; set; }

        public MenuItem PopupEditMenuItem { get; set; }

        public MenuItem PopupAssignMenuItem { get; set; }

        public AccessoryMacroItem MacrokeyData { get; set; }

        public AccessoryMouseMacrosMkey AssignedKey { get; set; }

        public AccessoryKeyboardMacrosPkey AssignedPKey { get; set; }
                    
    }
}

/*
 * An empty implementation of the control-model interface, with no fields or members beyond a
 * parameterless constructor.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Properties;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.ViewModels;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models
{
    public class AccessoryKeyboardMacrosControlModel : IAccessoryKeyboardMacrosControlModel
    {
        public AccessoryKeyboardMacrosControlModel()
        {
        }
    }
}

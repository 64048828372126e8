/*
 * Binds the shared keyboard settings logic to the Winston keyboard by fixing GaModuleName and the
 * Type used for storage, device commands and factory defaults.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using Prism.Regions;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;


namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.Models
{
    public class WinstonSettingControlModel : AccessoryKeyboardSettingControlModel
    {
        public override string GaModuleName => GaConstants.AccessoryKeyboardWinstonModuleName;
        public override AccessoryType Type => AccessoryType.Keyboard_Winston;
    }
}

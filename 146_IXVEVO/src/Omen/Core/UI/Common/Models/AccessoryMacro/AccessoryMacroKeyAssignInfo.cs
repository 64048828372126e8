/*
 * Bindable model of a macro key assignment that holds the applied buttons text, the applied
 * accessory type and the macro device type; each setter goes through Prism's SetProperty, which
 * stores the value and raises PropertyChanged only when it differs from the current one.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro
{
    public class AccessoryMacroKeyAssignInfo : BindableBase
    {
        private string _appliedButtons;
        private AccessoryType _appliedDevice;
        private AccessoryMacroDeviceTypes _deviceType;

        public string AppliedButtons
        {
            get { return _appliedButtons; }
            set { SetProperty(ref _appliedButtons, value); }
        }

        public AccessoryType AppliedDevice
        {
            get { return _appliedDevice; }
            set { SetProperty(ref _appliedDevice, value); }
        }

        public AccessoryMacroDeviceTypes DeviceType
        {
            get { return _deviceType; }
            set { SetProperty(ref _deviceType, value); }
        }
    }
}

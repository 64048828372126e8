/*
 * Jolteon mouse variant of the base view model. It adds a power-saving view model built from an
 * AccessoryPowerControlModel and turns on profile-change tracking. Initialize creates
 * PowerSavingDataContext before base initialization registers for device changes. Each navigation
 * or profile change re-reads the power-saving mode state. Each battery update enables the
 * power-saving items only while the status is not charging.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.AccessoryPowerModule.Models;
using IXVEVO.Omen.AccessoryPowerModule.Enums;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Consts = Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using McuSDK2Common = Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;

namespace IXVEVO.Omen.AccessoryPowerModule.ViewModels
{
    public class JolteonPowerControlViewModel : BaseMainViewModel
    {
        private PowerSavingControlViewModel _powerSavingDataContext;

        public string WirelessLostConnectionText => Resources.Accessory_MouseDongoLostConnection;

        public PowerSavingControlViewModel PowerSavingDataContext
        {
            get => _powerSavingDataContext;
            set => SetProperty(ref _powerSavingDataContext, value);
        }

        public override AccessoryEnums.AccessoryType AccessoryType => AccessoryEnums.AccessoryType.Mouse_Jolteon;

        public override bool EnableProfile => true;

        public JolteonPowerControlViewModel()
        {
            // The model is created in the constructor so that Initialize can pass it to the
            // power-saving view model.
            _model = new AccessoryPowerControlModel(AccessoryType);
        }

        public override void Initialize()
        {
            PowerSavingDataContext = new PowerSavingControlViewModel(_model);          
            base.Initialize();
        }

        public override void ModuleOnNavigatedInit()
        {
            // Before Initialize has run, PowerSavingDataContext is null and this step does
            // nothing.
            if (PowerSavingDataContext != null)
            {
                PowerSavingDataContext.InitialPowerSavingModeState();
            }
        }

        public override void UpdateBatteryControl(BatteryInfo batteryInfo)
        {
            base.UpdateBatteryControl(batteryInfo);
            // This line relies on Initialize having created PowerSavingDataContext. On a null
            // report the base leaves the status unchanged, and the previous status decides here.
            PowerSavingDataContext.EnableAllItem = (BatteryVM.CurrentBatteryStatus != BatteryStatus.Charinging);
        }
    }
}

/*
 * Hooks the Daisy mouse lighting reset into the background service lifecycle: setup runs at
 * startup, and lighting is reapplied when the user unlocks.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
namespace IXVEVO.Omen.Background.AccessoryMouseLightingBg
{
    public class Entry : BaseEntry
    {
        public override bool Initial()
        {
            // InitAccessory is async void, so base.Initial runs without waiting for setup to
            // finish.
            InitAccessory();
            return base.Initial();
        }

        public override void UserUnlock()
        {
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Mouse_Daisy))
            {
                DaisyLightingController.ResetTwoZoneLighting();
            }
        }

        private async void InitAccessory()
        {
            await DaisyLightingController.Initialize();
        }
    }
}

/*
 * Keyboard view model built on BaseMainViewModel, fixing the accessory type to Keyboard_Winston
 * and exposing the lost-dongle-connection message from shared resources for display.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryPowerModule.ViewModels;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Views;
using Prism.Commands;

namespace IXVEVO.Omen.AccessoryPowerModule.ViewModels
{
    public class WinstonPowerControlViewModel : BaseMainViewModel
    {
        public string WirelessLostConnectionText => Core.UI.Common.Properties.Resources.Accessory_KeyboardDongleLostConnection;

        public override AccessoryType AccessoryType => AccessoryType.Keyboard_Winston;
    }
}

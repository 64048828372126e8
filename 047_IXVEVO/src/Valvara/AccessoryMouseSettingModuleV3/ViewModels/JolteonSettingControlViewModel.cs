using IXVEVO.Valvara.AccessoryMouseSettingModuleV3.Interfaces;
using IXVEVO.Valvara.AccessoryMouseSettingModuleV3.Models;
using IXVEVO.Valvara.Core.Common.Utilities;
using IXVEVO.Valvara.Core.Model.DataStructure.Structs;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Valvara.AccessoryMouseSettingModuleV3.Converter;
using IXVEVO.Valvara.Core.Common.Extensions;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Valvara.Core.UI.Common.Enums.AccessorySettings.Mouse;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;

namespace IXVEVO.Valvara.AccessoryMouseSettingModuleV3.ViewModels
{
    /// <summary>
    /// View model for the Jolteon page. Unlike Drake2 and Daffy2, it keeps the base
    /// ASSliderModeVisibility.
    /// </summary>
    public class JolteonSettingControlViewModel : BaseViewModel
    {
        public JolteonSettingControlViewModel()
        {
            // Each view model creates its own model, so each page instance gets its own setting
            // snapshot.
            _model = new JolteonSettingControlModel();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Logged before the base call, so the entry is recorded even if base navigation
            // throws.
            LoggingExtensions.LogInfo(this, "[JolteonSetting] OnNavigatedTo: Entering module...");

            base.OnNavigatedTo(navigationContext);
        }
    }
}

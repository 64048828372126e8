/*
 * View model for the Jolteon settings page. The constructor stores a JolteonSettingControlModel in
 * the inherited _model field, and navigation is logged before BaseViewModel handles it. Unlike the
 * Daffy2 and Drake2 view models, it keeps the base ASSliderModeVisibility.
 */
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Converter;
using IXVEVO.Omen.Core.Common.Extensions;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Mouse;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.ViewModels
{
    public class JolteonSettingControlViewModel : BaseViewModel
    {
        public JolteonSettingControlViewModel()
        {
            _model = new JolteonSettingControlModel();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            LoggingExtensions.LogInfo(this, "[JolteonSetting] OnNavigatedTo: Entering module...");

            // Logging precedes the base call, so the entry appears even if the base handler
            // throws.
            base.OnNavigatedTo(navigationContext);
        }
    }
}

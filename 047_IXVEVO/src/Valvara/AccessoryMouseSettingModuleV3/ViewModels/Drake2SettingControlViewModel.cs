/*
 * View model for the Drake2 settings page. It stores a Drake2SettingControlModel in the inherited
 * _model field and always reports the angle snapping slider mode as visible. Entry into the page
 * is logged, then handling passes to BaseViewModel.
 */
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Converter;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Enums;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.ViewModels
{
    public class Drake2SettingControlViewModel : BaseViewModel
    {
        public override Visibility ASSliderModeVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }
        public Drake2SettingControlViewModel()
        {
            _model = new Drake2SettingControlModel();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            LoggingExtensions.LogInfo(this, "[Drake2Setting] OnNavigatedTo: Entering module...");

            // The log line runs before the base handler, so it is recorded even if that handler
            // fails.
            base.OnNavigatedTo(navigationContext);
        }
    }
}

/*
 * Panel for the DPI lighting mode. It passes MouseMode.DPI to the base, so zone changes select the
 * DPI data set, and it sets a localized description label. It adds no color handling of its own.
 */
using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Modularity;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryMouseLightingModule.Properties;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.ViewModels
{
    public class MouseDPIModeControlViewModel : MouseBaseControlViewModel
    {
        private IAccessoryMouseLightingControlModel _lightingModel;

        private string _descriptionMenuLabel;
        public string DescriptionMenuLabel
        {
            get { return _descriptionMenuLabel; }
            set { SetProperty(ref _descriptionMenuLabel, value); }
        }

        public MouseDPIModeControlViewModel(IAnalyticsService analyticsService, IAccessoryMouseLightingControlModel lightingModel) : base(analyticsService, lightingModel, AccessoryMouseLightingConsts.MouseMode.DPI)
        {
            _lightingModel = lightingModel;
            // The text comes from the module's resource table, so it follows the current UI
            // culture unless Resources.Culture is set.
            DescriptionMenuLabel = Resources.Text_DPIDes;
        }
    }
}

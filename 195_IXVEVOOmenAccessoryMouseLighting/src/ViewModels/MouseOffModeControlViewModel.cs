/*
 * Panel for the Off mode: it only passes MouseMode.Off to the base, so zone changes pick the Off
 * data set, and it keeps its own reference to the model.
 */
using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Modularity;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.ViewModels
{
    public class MouseOffModeControlViewModel : MouseBaseControlViewModel
    {
        private IAccessoryMouseLightingControlModel _lightingModel;

        public MouseOffModeControlViewModel(IAnalyticsService analyticsService, IAccessoryMouseLightingControlModel lightingModel) : base(analyticsService, lightingModel, AccessoryMouseLightingConsts.MouseMode.Off)
        {
            _lightingModel = lightingModel;
        }
    }
}

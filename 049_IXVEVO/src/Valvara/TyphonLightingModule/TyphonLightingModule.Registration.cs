using IXVEVO.Omen.Core.UI.Common.Views;
using IXVEVO.Omen.TyphonLightingModule.Models;
using IXVEVO.Omen.TyphonLightingModule.ViewModels;
using IXVEVO.Omen.TyphonLightingModule.Views;
using Prism.Ioc;

namespace IXVEVO.Omen.TyphonLightingModule
{
    /// <summary>
    /// Registration half of the module: the shared lighting model and the views the pages navigate
    /// to by name (TyphonLightingRegion, BasicAdvColorPickerRegion, AnimationColorPickerRegion).
    /// </summary>
    public partial class TyphonLightingModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // All pages share one model, which holds the single pipe/HID connection.
            containerRegistry.RegisterSingleton<ITyphonLightingModel, TyphonLightingModel>();
            containerRegistry.RegisterForNavigation<ChassisStaticColorControlV2, ChassisStaticColorControlV2ViewModel>();
            containerRegistry.RegisterForNavigation<ChassisOffControlV2, ChassisOffControlV2ViewModel>();
            containerRegistry.RegisterForNavigation<ChassisAnimationColorControlV2, ChassisAnimationColorControlV2ViewModel>();
            containerRegistry.RegisterForNavigation<TyphonColorPickerControl, TyphonColorPickerControlViewModel>();
            containerRegistry.RegisterForNavigation<BasicAdvColorPickerControl, TyphonColorPickerControlViewModel>();
        }
    }
}

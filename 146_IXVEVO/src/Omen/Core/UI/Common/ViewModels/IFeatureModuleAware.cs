/*
 * Contract for a view model that is asked, with the navigation parameter, whether to block
 * navigation for a feature module.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Regions;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface IFeatureModuleAware
    {
        bool IsBlockModuleNavigate(BlockModuleNavigationParameter _moduleNavigationParameter);
    }
}

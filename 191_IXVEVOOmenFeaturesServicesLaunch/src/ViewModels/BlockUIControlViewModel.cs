/*
 * View model for the blocking overlay, which stays hidden unless navigation asks for it. On each
 * navigation it reads an integer "SoftpaqProgress" parameter and shows the overlay only when that
 * value is 1. Any other value, or a missing parameter, collapses it.
 */
using System.Collections.Generic;
using System.Windows;
using IXVEVO.Omen.Features.Services.Launch.Validation.Module.Models;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Launch.Validation.Module.ViewModels
{
    public class BlockUIControlViewModel : BindableBase, IRegionMemberLifetime, INavigationAware
    {
        private IValidationModel _model;
        public Visibility ModuleVisibility
        {
            get => _moduleVisibility;
            set => SetProperty(ref _moduleVisibility, value);
        }

        /// <summary>
        /// The overlay starts collapsed, so it stays hidden until a navigation shows it.
        /// </summary>
        private Visibility _moduleVisibility = Visibility.Collapsed;

        private readonly List<string> LegacyOnlyPlatforms = new List<string> { "81B6", "82E0", "8268" };

        public BlockUIControlViewModel(IValidationModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Returning false makes Prism remove this view from its region when navigation moves away
        /// from it.
        /// </summary>
        public bool KeepAlive => false;

        /// <summary>
        /// Returning true lets any navigation to this view reuse the existing instance.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var hasSoftpaqProgress = navigationContext?.Parameters?.ContainsKey("SoftpaqProgress");
            
            if ((bool) hasSoftpaqProgress)
            {
                // The parameter must hold a boxed int, because the cast throws for any other type.
                int SoftpaqProgress = (int) navigationContext.Parameters["SoftpaqProgress"];
                // For example, 1 shows the overlay, while 0 or 2 collapse it.
                if (SoftpaqProgress == 1)
                {
                    ModuleVisibility = Visibility.Visible;
                }
                else
                {
                    ModuleVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                ModuleVisibility = Visibility.Collapsed;
            }
        }
    }
}

/*
 * Prism module that registers the Notifications view for navigation and, on initialization, starts
 * the content auth token setup on a background task without waiting for it.
 */
using IXVEVO.Omen.Features.Services.Notifications.Module.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Module.ViewModels;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Notifications.Module
{
    public class NotificationModule : IModule
    {
        #region Methods (2)

        // Public Methods (2) 

        /// <summary>
        /// On Initialized.
        /// </summary>
        /// <param name="containerProvider">The container provider.</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The task is not awaited, so OnInitialized returns before the token setup finishes.
            Task.Run(() => NotificationsUtils.InitializeContentAuthToken()).ConfigureAwait(false);
            // The resolved region manager is discarded.
            containerProvider.Resolve<IRegionManager>();
        }

        /// <summary>
        /// Registers the types.
        /// </summary>
        /// <param name="containerRegistry">The container registry.</param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Navigating by the view's type name creates Notifications paired with
            // NotificationsViewModel.
            containerRegistry.RegisterForNavigation<Views.Notifications, NotificationsViewModel>();
        }

        #endregion Methods
    }
}

/*
 * Prism module that, once initialized, starts the content auth token setup on a background task
 * without waiting for it, and registers the Notifications view with its view model for navigation.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.NotificationModule.Utilities;
using IXVEVO.Omen.NotificationModule.ViewModels;
using IXVEVO.Omen.NotificationModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.NotificationModule
{
    /// <summary>
    /// Module to house all the functionality for OMEN notifications
    /// </summary>
    public class NotificationModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // OnInitialized returns before the token setup finishes, and nothing here awaits the
            // task or handles its exceptions.
            Task.Run(() =>
            {
                NotificationsUtils.InitializeContentAuthToken();

            }).ConfigureAwait(false);

            var regionManager = containerProvider.Resolve<IRegionManager>();
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<Notifications, NotificationsViewModel>();
        }


    }
}

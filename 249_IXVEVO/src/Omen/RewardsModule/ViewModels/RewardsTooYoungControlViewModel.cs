/*
 * Backs the screen shown to users under the minimum age. It hides the shared sub-menu while the
 * view is loaded and shows it again on unload, publishing SubMenuVisibilityChangeEvent through the
 * Mediator aggregator.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    public sealed class RewardsTooYoungControlViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator = Mediator.EventAggregator;

        public RewardsTooYoungControlViewModel()
        {
            LoadedCommand = new DelegateCommand(ExecuteLoaded);
            UnloadedCommand = new DelegateCommand(ExecuteUnloaded);
        }

        public DelegateCommand LoadedCommand { get; }

        public DelegateCommand UnloadedCommand { get; }
        /// <summary>
        /// Looked up on each use; the Loaded and Unloaded publishes must stay paired, or the
        /// sub-menu stays hidden after the user leaves this screen.
        /// </summary>
        private SubMenuVisibilityChangeEvent SubMenuVisibilityChangeEvent => _eventAggregator.GetEvent<SubMenuVisibilityChangeEvent>();

        private void ExecuteLoaded()
        {
            SubMenuVisibilityChangeEvent.Publish(Visibility.Hidden);
        }

        private void ExecuteUnloaded()
        {
            SubMenuVisibilityChangeEvent.Publish(Visibility.Visible);
        }
    }
}

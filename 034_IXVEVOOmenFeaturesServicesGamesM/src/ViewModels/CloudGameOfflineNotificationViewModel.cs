/*
 * Shows a notice that a cloud game is offline. Pressing OK publishes
 * CloudGameOfflineNotificationOkButtonClickedEvent through the injected aggregator, and it carries
 * no data; other subscribers decide what happens next.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Shared.UI;
using Prism.Events;
using Prism.Mvvm;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class CloudGameOfflineNotificationViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        public CloudGameOfflineNotificationViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            OkButtonClickCommand = new DelegateCommand(OkButtonClickExecute);
        }

        public ICommand OkButtonClickCommand { get; }

        /// <summary>
        /// This does not close or change anything itself; it only publishes the event.
        /// </summary>
        private void OkButtonClickExecute()
        {
            _eventAggregator.Publish<CloudGameOfflineNotificationOkButtonClickedEvent>();
        }
    }
}

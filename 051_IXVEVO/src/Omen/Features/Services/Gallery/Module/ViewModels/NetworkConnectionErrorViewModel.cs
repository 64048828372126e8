/*
 * RefreshCommand publishes NetworkRetryEvent with no payload. While MyPageViewModel is loaded,
 * that event reaches DownLoadModel.NetworkStatusChanged.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    public class NetworkConnectionErrorViewModel
    {
        private IEventAggregator _eventAggregator;

        public DelegateCommand RefreshCommand { get; set; }

        public NetworkConnectionErrorViewModel()
        {
            // The aggregator comes from Mediator rather than the constructor. SetEventAgg can
            // replace it before the command runs.
            _eventAggregator = Mediator.EventAggregator;
            RefreshCommand = new DelegateCommand(() => { _eventAggregator.GetEvent<NetworkRetryEvent>().Publish(); });
        }

        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }
    }
}

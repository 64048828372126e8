/*
 * Backs the screen offered after the normal update workflow fails. Retry reuses the progress
 * screen: it closes this view, navigates to UpdateProgressView and publishes
 * UpdateRetryStartEvent. UpdateProgressViewModel handles UpdateRetryFinishedEvent, and on failure
 * it navigates to the Store error screen instead of back here.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Properties;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Views;
using Prism.Commands;
using Prism.Events;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels
{
    public class UpdateRetryViewModel : ViewModelBase
    {
        private string _updateMessage;
        private string _retryButton;

        public DelegateCommand RetryCommand { get; set; }

        public string UpdateMessage
        {
            get { return _updateMessage; }
            set { SetProperty(ref _updateMessage, value); }
        }

        public string RetryButton
        {
            get { return _retryButton; }
            set { SetProperty(ref _retryButton, value); }
        }

        public UpdateRetryViewModel()
        {
            UpdateMessage = Resources.UpdaterRetry_Message;
            RetryButton = Resources.Retry_Button;
            RetryCommand = new DelegateCommand(RetryCommandExecute);
            UpdaterAnalytics.TrackRetryView();
        }

        private void RetryCommandExecute()
        {
            this.LogInfo($"{nameof(RetryCommandExecute)}: Enter");
            // The analytics call runs on the thread pool and is not awaited, so the command does
            // not wait on it, and any exception stays in the discarded task.
            Task.Run(async () => { await UpdaterAnalytics.RetryClicked(); });
            this.CloseView<UpdateRetryView>("StoreUpdateRegion");
            NavigateTo("StoreUpdateRegion", typeof(UpdateProgressView));
            // Published after navigation, as in UpdateRequiredViewModel, so the progress view is
            // requested before the retry work is started.
            EventAggregator.GetEvent<UpdateRetryStartEvent>().Publish();
            this.LogInfo($"{nameof(RetryCommandExecute)}: Exit");
        }
    }
}

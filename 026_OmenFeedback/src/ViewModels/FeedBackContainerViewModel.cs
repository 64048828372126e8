/*
 * Hosts the feedback dialog and swaps the view it shows in response to navigation events. When the
 * dialog opens, its parameters are turned into navigation parameters, and it shows either the
 * feedback form or a no-network view, depending on connectivity. While the view is loaded, it
 * listens for NavEvent strings and SendNoNetwork events. A navigation string picks a success or
 * error finish view, or asks the dialog to close. These subscriptions exist only between runs of
 * LoadedCommand and UnloadedCommand.
 */
using System;
using System.Windows;

using OmenFeedback.Enums;
using OmenFeedback.Events;
using OmenFeedback.Models;
using OmenFeedback.Properties;
using OmenFeedback.Utilities;
using OmenFeedback.Views;

using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace OmenFeedback.ViewModels
{
    public class FeedBackContainerViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private NavigationParameters navParams;
        private FrameworkElement _dialogContent;
        /// <summary>
        /// Raised only for "navToClose", with an empty DialogResult.
        /// </summary>
        public override event Action<IDialogResult> RequestClose;

        public FrameworkElement DialogContent
        {
            get => _dialogContent;
            set => SetProperty(ref _dialogContent, value);
        }
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // The form reads navigation parameters; plain dialog parameters are copied into them.
            navParams = parameters as NavigationParameters;
            // If the caller already passed NavigationParameters, that same instance is handed on
            // to the form; otherwise each key and value is copied into a new one.
            if (navParams == null)
            {
                navParams = new NavigationParameters();
                foreach (var key in parameters.Keys)
                {
                    navParams.Add(key, parameters.GetValue<object>(key));
                }
            }

            // Connectivity is checked once, at open time; a later SendNoNetwork event can still
            // replace the form.
            if (Networking.IsConnectedToInternet())
            {
                DialogContent = new FeedbackFormControl(navParams);
            }
            else
            {
                DialogContent = new NoNetworkControl();
            }
        }

        public FeedBackContainerViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            LoadedCommand = new DelegateCommand(LoadedCommandExecute);
            UnloadedCommand = new DelegateCommand(UnloadedCommandExecute);
        }

        private void LoadedCommandExecute()
        {
            // PublisherThread makes the handlers run synchronously inside the publisher's Publish
            // call, on its thread.
            _eventAggregator.GetEvent<NavEvent>().Subscribe(CloseCommandExecute, ThreadOption.PublisherThread);
            _eventAggregator.GetEvent<SendNoNetwork>().Subscribe(NoNetworkExecute, ThreadOption.PublisherThread);
        }

        private void NoNetworkExecute()
        {
            DialogContent = new NoNetworkControl();
        }

        private void UnloadedCommandExecute()
        {
            _eventAggregator.GetEvent<NavEvent>().Unsubscribe(CloseCommandExecute);
            _eventAggregator.GetEvent<SendNoNetwork>().Unsubscribe(NoNetworkExecute);
        }

        internal void CloseCommandExecute(string navCommand)
        {
            // Any other string, including null, leaves the current content unchanged.
            switch (navCommand)
            {
                case "navToSuccess":
                    DialogContent = new FeedbackFinish(isSuccess: true);
                    break;

                case "navToError":
                    DialogContent = new FeedbackFinish(isSuccess: false);
                    break;

                case "navToClose":
                    RequestClose?.Invoke(new DialogResult());
                    break;
            }
        }
    }
}

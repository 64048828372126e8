/*
 * Hosts the feedback dialog. OnDialogOpened stores the incoming parameters and makes the control
 * visible. When the view loads, it subscribes to ShowFeedbackForm and NavEvent on the UI thread,
 * then publishes ShowFeedbackForm. Its own handler then opens the "FeedBackContainer" dialog with
 * the stored parameters. A "navToClose" NavEvent raises RequestClose. Unloading removes both
 * subscriptions.
 */
using System;
using System.Windows;
using OmenFeedback.Events;
using OmenFeedback.Models;
using OmenFeedback.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace OmenFeedback.ViewModels
{
    public class OmenFeedbackControlViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Raised with an empty DialogResult when "navToClose" arrives, asking the dialog service
        /// to close this dialog.
        /// </summary>
        public override event Action<IDialogResult> RequestClose;

        #region Binding commands

        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        #endregion

        #region Binding Objects
        	
        private Visibility _controlVisibility;
        public Visibility ControlVisibility
        {
            get => _controlVisibility; 
            set => SetProperty(ref _controlVisibility, value);
        }

        private double _width;
        public double Width 
        { 
            get => _width; 
            set => SetProperty(ref _width, value); 
        }

        private double _height;
        public double Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }
        #endregion

        

        public OmenFeedbackControlViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            FEEDBACKEventSource.Log.Info("OmenFeedbackControlViewModel Started");

            _eventAggregator = eventAggregator;
            _dialogService = dialogService;

            LoadedCommand = new DelegateCommand(LoadedCommandExecute);
            UnloadedCommand = new DelegateCommand(UnloadedCommandExecute);

            // The size is taken once from the main window, and is 0 when there is no application
            // or main window.
            Width = Application.Current?.MainWindow?.ActualWidth ?? 0;
            Height = Application.Current?.MainWindow?.ActualHeight ?? 0;
        }

        private void LoadedCommandExecute()
        {
            // Subscribing before publishing is needed: the publish on the next line is handled by
            // this same instance, so publishing first would open nothing.
            _eventAggregator.GetEvent<ShowFeedbackForm>().Subscribe(ShowFormControlExecute, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavEvent>().Subscribe(CloseCommandExecute, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ShowFeedbackForm>().Publish();
        }

        private void UnloadedCommandExecute()
        {
            _eventAggregator.GetEvent<ShowFeedbackForm>().Unsubscribe(ShowFormControlExecute);
            _eventAggregator.GetEvent<NavEvent>().Unsubscribe(CloseCommandExecute);
        }

        #region PrivateMethods
        internal void CloseCommandExecute(string navCommand)
        {
            // Other navigation strings such as "navToSuccess" or "navToError" are ignored here.
            if (navCommand == "navToClose")
            {
                RequestClose?.Invoke(new DialogResult());
            }
        }

        internal void ShowFormControlExecute()
        {
            // Passes whatever OnDialogOpened stored, or null if it has not run yet.
            _dialogService.ShowDialog("FeedBackContainer", navParams, null);
        }

        #endregion

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }


        IDialogParameters navParams;
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            ControlVisibility = Visibility.Visible;

            navParams = parameters;
        }
    }
}

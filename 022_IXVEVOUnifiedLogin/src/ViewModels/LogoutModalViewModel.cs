/*
 * Holds the logout URL for a WebView2-hosted logout view: each WebView2LogoutEvent, delivered on
 * the UI thread, replaces Webview2LogoutUrl and raises change notification through SetProperty.
 */
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class LogoutModalViewModel : BindableBase
    {
        private IDialogService _dialogService;
        private string _webview2LogoutUrl;
        /// <summary>
        /// The login modal subscribes to the same event, so one published logout URL updates both
        /// view models.
        /// </summary>
        public IEventAggregator _eventAggregator;
        public LogoutModalViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            _eventAggregator.GetEvent<Events.WebView2LogoutEvent>().Subscribe(OnWebView2LogoutEvent, ThreadOption.UIThread);
        }

        private void OnWebView2LogoutEvent(string httpRequest)
        {
            Webview2LogoutUrl = httpRequest;
        }
        public string Webview2LogoutUrl
        {
            get { return _webview2LogoutUrl; }
            set { SetProperty(ref _webview2LogoutUrl, value); }
        }
    }
}

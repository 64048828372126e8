/*
 * Prism dialog view model whose content is a DialogControl built from the dialog parameters. The
 * size is copied from the main window at construction. OnDialogOpened subscribes to the page
 * navigation event before building the content and raising the opened event. OnDialogClosed
 * removes that subscription. Navigation to the notifications page records notification view
 * analytics.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.SharedSettings.Events;
using IXVEVO.Omen.SharedSettings.Prism;
using IXVEVO.Omen.SharedSettings.Properties;
using IXVEVO.Omen.SharedSettings.Utilities;
using IXVEVO.Omen.SharedSettings.Views;
using Prism.Events;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.SharedSettings
{
    internal class SettingsDialogViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private UserControl _dialogContent;
        private double _height;
        private double _width;

        public UserControl DialogContent
        {
            get => _dialogContent;
            private set => SetProperty(ref _dialogContent, value);
        }

        public override event Action<IDialogResult> RequestClose;

        public double Width
        {
            get => _width;
            set => SetProperty(ref _width, value);
        }

        public double Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }

        public SettingsDialogViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // ActualWidth and ActualHeight are the rendered size, so they are 0 before layout;
            // with no application or main window the size also falls back to 0.
            Width = Application.Current?.MainWindow?.ActualWidth ?? 0;
            Height = Application.Current?.MainWindow?.ActualHeight ?? 0;
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // The event is static, so each opening adds a handler that only OnDialogClosed
            // removes. Without that removal, handlers pile up and analytics are recorded once per
            // stale handler.
            SharedSettingsEvents.PropertyPageGaNavigationEvent += SharedSettingsEvents_PropertyPageGaNavigationEvent;
            DialogContent = new DialogControl(parameters);
            SharedSettingsEvents.RaiseSettingsDialogOpenedEvent();
            RequestClose?.Invoke(new DialogResult(ButtonResult.None));
        }

        public override void OnDialogClosed()
        {
            SharedSettingsEvents.PropertyPageGaNavigationEvent -= SharedSettingsEvents_PropertyPageGaNavigationEvent;

            base.OnDialogClosed();
        }

        private void SharedSettingsEvents_PropertyPageGaNavigationEvent(object sender, string e)
        {
            // The page name is compared with the localized resource string, so the match follows
            // the current UI culture's resources.
            if (e.Equals(Resources.Notifications_icon))
            {
                AnalyticsService.SetNotificationViewAnalytics();
            }
        }
    }
}

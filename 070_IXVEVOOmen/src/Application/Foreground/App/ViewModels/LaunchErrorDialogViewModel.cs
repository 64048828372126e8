/*
 * Drives the dialog shown when the app fails to launch, offering to close or relaunch. On load it
 * records a view in analytics and reads the user's send-logs choice from the current user's
 * settings registry key, defaulting to on. On unload it writes the choice back. Either button
 * records a click event and then closes the dialog. When the choice is on, closing first sends a
 * crash feedback report with logs attached. Only after that does it publish the close or restart
 * event, so the app does not shut down before the report has finished.
 */
using IXVEVO.Omen.Application.Foreground.App.Events;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using OmenFeedback.Enums;
using OmenFeedback.Models;
using OmenFeedback.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Application.Foreground.App.ViewModels
{
    internal sealed class LaunchErrorDialogViewModel : BindableBase
    {
        /// <summary>
        /// The same string names the registry value read on load and written on unload, so a user's
        /// choice carries over to the next time this dialog appears.
        /// </summary>
        internal const string IS_SEND_LOGS_ENABLED_REGISTRY_KEY = "IsSendLogsEnabled";
        private readonly IAnalyticsService _analyticsService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFeedbackService _feedbackService;
        private readonly IRegistryService _registryService;
        private bool _isSendLogsEnabled;

        internal LaunchErrorDialogViewModel(IAnalyticsService analyticsService, IEventAggregator eventAggregator, IFeedbackService feedbackService, IRegistryService registryService)
        {
            _analyticsService = analyticsService;
            _eventAggregator = eventAggregator;
            _feedbackService = feedbackService;
            _registryService = registryService;

            CloseApplicationCommand = new DelegateCommand<IErrorDialogView>(dialogWindow =>
            {
                ExecuteCloseApplication(dialogWindow);
            });

            LoadedCommand = new DelegateCommand(() =>
            {
                ExecuteLoaded();
            });

            RestartApplicationCommand = new DelegateCommand<IErrorDialogView>(dialogWindow =>
            {
                ExecuteRestartApplication(dialogWindow);
            });

            UnloadedCommand = new DelegateCommand(() =>
            {
                ExecuteUnloaded();
            });
        }

        public DelegateCommand<IErrorDialogView> CloseApplicationCommand { get; }

        public bool IsSendLogsEnabled
        {
            get => _isSendLogsEnabled;
            // SetProperty raises PropertyChanged only when the value actually changes, naming it
            // with the constant above, which equals this property's name; renaming either one
            // breaks that match.
            set => SetProperty(ref _isSendLogsEnabled, value, IS_SEND_LOGS_ENABLED_REGISTRY_KEY);
        }

        public ICommand LoadedCommand { get; }

        public DelegateCommand<IErrorDialogView> RestartApplicationCommand { get; }

        public ICommand UnloadedCommand { get; }

        private void CloseDialog(IErrorDialogView errorDialogView)
        {
            // Blocks the UI thread until sending ends, whether or not it succeeded.
            if (IsSendLogsEnabled)
            {
                // The current override cursor is saved so it can be put back after the wait cursor
                // shown while sending.
                var cursor = Mouse.OverrideCursor;
                Mouse.SetCursor(Cursors.Wait);
                var feedbackServiceTaskCompletionSource = new TaskCompletionSource<bool>();
                _feedbackService.SendFeedbackAsync(new FeedbackForm
                {
                    AttachLogs = true,
                    Comment = "OMEN App Crash",
                    Email = "crash@feedback.example",
                    Name = "OMEN App Crash",
                    Subject = "[Crash]",
                    Type = FeedbackType.feedback,
                    Version = Assembly.GetExecutingAssembly().GetName().Version.ToString()
                },
                    (feedbackStatus) =>
                    {
                        // The callback may report other statuses while sending; only Success or
                        // Error finish the wait, and TrySetResult keeps a repeated final report
                        // from throwing.
                        if (feedbackStatus == FeedbackStatus.Success || feedbackStatus == FeedbackStatus.Error)
                        {
                            feedbackServiceTaskCompletionSource.TrySetResult(feedbackStatus == FeedbackStatus.Success);
                        }
                    });

                // Waiting synchronously keeps the dialog open and the close or restart event
                // unpublished until the report has finished.
                feedbackServiceTaskCompletionSource.Task.GetAwaiter().GetResult();
                Mouse.SetCursor(cursor);
            }

            errorDialogView.Close();
        }

        private void ExecuteCloseApplication(IErrorDialogView errorDialogView)
        {
            TrackButtonClickEvent(Analytic.Event.Action.CloseClicked);
            CloseDialog(errorDialogView);
            // Published after CloseDialog returns, so any log upload has completed before the
            // application is asked to close.
            _eventAggregator.Publish<CloseApplicationEvent>();
        }

        private void ExecuteLoaded()
        {
            // Each tracked view and event gets a fresh GUID string as its first argument.
            _analyticsService.TrackView(Guid.NewGuid().ToString(), Analytic.View.LaunchUnexpectedError);

            using (var settingKey = _registryService.GetRegistryKey(OmenRegistryPaths.SettingsSubKey, Microsoft.Win32.RegistryHive.CurrentUser))
            {
                // A missing value reads as true, so sending logs stays on until the user turns it
                // off.
                IsSendLogsEnabled = settingKey.GetBooleanValue(IS_SEND_LOGS_ENABLED_REGISTRY_KEY, true);
            }
        }

        private void ExecuteRestartApplication(IErrorDialogView errorDialogView)
        {
            TrackButtonClickEvent(Analytic.Event.Action.RelaunchClicked);
            CloseDialog(errorDialogView);
            _eventAggregator.Publish<RestartApplicationEvent>();
        }

        private void ExecuteUnloaded()
        {
            // Opened writeable, unlike the read on load, because the choice is stored back here so
            // that a toggle made in the dialog is kept.
            using (var settingKey = _registryService.GetRegistryKey(OmenRegistryPaths.SettingsSubKey, Microsoft.Win32.RegistryHive.CurrentUser, writeable: true))
            {
                settingKey.SetBooleanValue(IS_SEND_LOGS_ENABLED_REGISTRY_KEY, IsSendLogsEnabled);
            }
        }

        /// <summary>
        /// Every button click is recorded under the Launch category and the OGH label, with the
        /// given action name.
        /// </summary>
        private void TrackButtonClickEvent(string buttonClickAction)
        {
            _analyticsService.TrackEvent(Guid.NewGuid().ToString(), Analytic.Event.Category.Launch, buttonClickAction, Analytic.Event.Label.Omen);
        }

        /// <summary>
        /// Fixed names sent to analytics for this dialog's view and its button events.
        /// </summary>
        internal static class Analytic
        {
            internal static class View
            {
                internal static string LaunchUnexpectedError => "/OGHLaunchUnexpectedError";
            }

            internal static class Event
            {
                internal static class Action
                {
                    internal static string CloseClicked => "CloseClicked";
                    internal static string RelaunchClicked => "RelaunchClicked";
                }

                internal static class Category
                {
                    internal static string Launch => "Launch";
                }

                internal static class Label
                {
                    internal static string Omen => "OGH";
                }
            }
        }
    }
}

/*
 * Confirms that the user wants to leave for the Google Play Games site. Constructing the view
 * model records a dialog screen view. Cancel records the click and closes. Continue reads the URL
 * from config and starts a process with it, then records the click. A missing URL or a failed
 * start is tracked and logged, and the dialog closes whichever way Continue ends. Close publishes
 * CloseDialogBackgroundEvent before requesting the dialog close.
 */
using System;
using System.Windows.Input;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.ProcessWrapper;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using CommonUiAnalytics = IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class GPGRedirectionAlertViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IProcessWrapper _processWrapper;
        private readonly IConfigAccess _configAccess;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// The same label tags both the Cancel and the Continue click events.
        /// </summary>
        private static string EventLabel => "GooglePlayGamesRedirectToSite";
        public override string Title => GameLauncherStatics.GooglePlayGamesAlert;
        public ICommand CancelCommand { get; }
        public ICommand ContinueCommand { get; }

        public GPGRedirectionAlertViewModel(IEventAggregator eventAggregator, IProcessWrapper processWrapper, IConfigAccess configAccess, IAnalyticsService analyticsService)
        {
            _eventAggregator = eventAggregator;
            _processWrapper = processWrapper;
            _configAccess = configAccess;
            _analyticsService = analyticsService;

            CancelCommand = new DelegateCommand(CancelDialog);
            ContinueCommand = new DelegateCommand(ContinueDialog);
            // This fires once per instance, at construction, so it counts dialogs created rather
            // than dialogs shown.
            CommonUiAnalytics.DialogAnalytics.DialogScreenViewHit(GamesCommonLibStatics.MyGamesModule, Title);
        }

        private void CancelDialog()
        {
            CommonUiAnalytics.DialogAnalytics.DialogCallToActionClicked(CommonDialogButtonNames.Cancel, EventLabel);
            Close();
        }

        private void ContinueDialog()
        {
            try
            {
                // A missing key and an empty value both throw into the catch below, so no process
                // is started and no Continue click is recorded.
                if (!_configAccess.TryGetValue(GameLauncherStatics.GooglePlayGamesUrlConfigKey, out string url) || url.IsNullOrEmpty())
                {
                    throw new Exception($"URL value for {nameof(GameLauncherStatics.GooglePlayGamesUrlConfigKey)} is missing or not valid.");
                }
                _processWrapper.StartProcess(url);
                // The click is recorded only after StartProcess returns without throwing.
                CommonUiAnalytics.DialogAnalytics.DialogCallToActionClicked(CommonDialogButtonNames.Continue, EventLabel);
            }
            catch (Exception e)
            {
                // The second argument passes false to TrackException, and the exception is also
                // written to the log.
                _analyticsService.TrackException($"{nameof(ContinueDialog)} Ex: {e.Message}", false);

                this.LogException(e);
            }
            finally
            {
                // The finally block closes the dialog whether the site opened or not.
                Close();
            }
        }

        private void Close()
        {
            // The background event is published before the close request so that listeners can
            // remove the overlay along with the dialog.
            _eventAggregator.Publish<CloseDialogBackgroundEvent>();
            RaiseRequestCloseEvent();
        }
    }
}

/*
 * Reacts to each PerformEmbargoCheckEvent by asking the analytics service whether an embargo
 * applies. If one does, it swaps the whole window over to the embargo screen. The subscription is
 * made in the constructor, so checks run only once the module has resolved this handler.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Utilities
{
    internal class EmbaroCheckHandler
    {
        private readonly IRegionManager _regionManager;
        private readonly IAnalyticsService _analyticsService;
        internal EmbaroCheckHandler(IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            OmenPubSubEventBase<PerformEmbargoCheckEvent>.Instance.Subscribe(async () =>
            {
                await PerformEmbargoCheck();
            }, true);
            _regionManager = regionManager;
            _analyticsService = analyticsService;
        }

        private async Task PerformEmbargoCheck()
        {
            // ConfigureAwait(false) may resume on a pool thread, so the window and region work
            // below is sent to the UI dispatcher at Send, its highest priority.
            if (await _analyticsService.IsEmbargoAsync().ConfigureAwait(false))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    (Application.Current.Windows.OfType<DialogWindow>()).FirstOrDefault()?.Close();
                    // Replaces the content of "EntireRegion" with EmbargoControl. Any open
                    // DialogWindow has already been closed on the line above.
                    _regionManager.RequestNavigate("EntireRegion", new Uri("EmbargoControl", UriKind.Relative));
                   // Publishes a single false value to TogglePrimeBarEvent subscribers.
                   OmenPubSubEventBase<TogglePrimeBarEvent, List<bool>>.Instance.Publish(new List<bool> { false });
                }, DispatcherPriority.Send);
            }
        }
    }
}

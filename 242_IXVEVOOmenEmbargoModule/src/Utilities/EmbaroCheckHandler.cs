/*
 * Subscribes to the embargo-check event when constructed. On each publish it asks the analytics
 * service whether an embargo applies. If one does, on the UI thread it closes an open dialog
 * window, navigates the full-window region to the embargo view, and publishes a one-element list
 * to the prime-bar toggle event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.EmbargoModule.Models;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
namespace IXVEVO.Omen.EmbargoModule.Utilities
{
/// <summary>
/// EmbargoModule class handles embargo check events.
/// </summary>
internal class EmbaroCheckHandler
{
	private readonly IRegionManager _regionManager;
   
    /// <summary>
    /// EmbaroCheckHandler Constructor
    /// </summary>
    /// <param name="regionManager"></param>
    internal EmbaroCheckHandler(IRegionManager regionManager)
	{
        PerformEmbargoCheckEvent.Instance.Subscribe(async () => {
            await PerformEmbargoCheck();
        }, true);
        _regionManager = regionManager;      
    }

    private async Task PerformEmbargoCheck()
    {
        // ConfigureAwait(false) can resume on a thread-pool thread, so the window and region work
        // below is marshalled through the dispatcher at Send, its highest priority.
        if (await AnalyticsLocator.AnalyticsService.IsEmbargoAsync().ConfigureAwait(false))
        {
            // Go to Embargo Screen.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
            {
                // Close the dialog window if one is open
                var window = Application.Current.Windows.OfType<DialogWindow>().FirstOrDefault();
                // Only the first DialogWindow found is closed, and nothing happens when none is
                // open.
                window?.Close();

                // The relative URI is the view's type name, which matches the view registered in
                // EmbargoModule.
                _regionManager.RequestNavigate(CommonRegionConsts.EntireRegion, new Uri(nameof(Views.EmbargoControl), UriKind.Relative));
                TogglePrimeBarEvent.Instance.Publish(new List<bool>() { false });
            }));

        }       
    }      
}
}

/*
 * View model for the rate-our-app prompt, offering three commands that each report the user's
 * choice to analytics and then raise the bound Command with a boolean CommandParameter against
 * CommandTarget. Sure tries to open the Windows Store review page and only logs a launch failure.
 * BusyNow writes a reminder seven days ahead to the registry through AppRatingModel before
 * raising. Command and CommandTarget must be set by the host before a button is used.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.AppRating.Module.ViewModels
{
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Features.Services.AppRating.Module.Models;

    public class RateOurAppControlViewModel : BindableBase
    {
        /// <summary>
        /// No command
        /// </summary>
        public DelegateCommand NoCommand { get; set; }

        /// <summary>
        /// Sure command
        /// </summary>
        public DelegateCommand SureCommand { get; set; }

        /// <summary>
        /// Busy now command
        /// </summary>
        public DelegateCommand BusyNowCommand { get; set; }

        /// <summary>
        /// Command
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// Command parameter
        /// </summary>
        public object CommandParameter { get; set; }

        /// <summary>
        /// Command target
        /// </summary>
        public IInputElement CommandTarget { get; set; }

        /// <summary>
        /// RateOurAppControlViewModel contructor
        /// </summary>
        public RateOurAppControlViewModel()
        {
            // Each command is created without a can-execute check, so all three are always
            // enabled.
            NoCommand = new DelegateCommand(NoCommandExecute);
            SureCommand = new DelegateCommand(SureCommandExecute);
            BusyNowCommand = new DelegateCommand(BusyNowCommandExecute);
        }

        private void NoCommandExecute()
        {
            // The analytics task is not awaited, so the handler continues at once while the event
            // is sent.
            AppRatingAnalytics.AppRatingFiveStarRatingSelected(AppRatingAnalytics.EventLabelNames.No).ConfigureAwait(false);
            CommandParameter = false;

            CommandHelper.RaiseCommand(Command, CommandParameter, CommandTarget);
        }

        private void SureCommandExecute()
        {
            AppRatingAnalytics.AppRatingFiveStarRatingSelected(AppRatingAnalytics.EventLabelNames.Yes).ConfigureAwait(false);
            

            try
            {
                // UseShellExecute lets the shell resolve the ms-windows-store protocol; without it
                // Process.Start would try to run the URI as an executable.
                Process.Start(new ProcessStartInfo("ms-windows-store://review/?ProductId=YOUR_STORE_PRODUCT_ID") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // A launch failure is only logged; the command is still raised below with the same
                // false result.
                LoggingExtensions.LogError(this, $"Failed to stat store process for rating, Execption: {ex.Message}",
                    nameof(SureCommandExecute));
            }

            CommandParameter = false;

            CommandHelper.RaiseCommand(Command, CommandParameter, CommandTarget);
        }

        private void BusyNowCommandExecute()
        {
            AppRatingAnalytics.AppRatingFiveStarRatingSelected(AppRatingAnalytics.EventLabelNames.RemindLater).ConfigureAwait(false);

            // A fresh model with the default store is enough here, since writing the reminder
            // touches only the registry.
            var appListModel = new AppRatingModel();
            // Stores now plus seven days, so HasReminderExpire turns true once that date is
            // reached.
            appListModel.SetReminderTimeFromRegistry();
            // This handler is the only one that passes true; the other two pass false.
            CommandParameter = true;

            CommandHelper.RaiseCommand(Command, CommandParameter, CommandTarget);
        }

    }
}

/*
 * Holds the bindable text, percentage and value of a loading overlay. LoadingProgress advances
 * them from any thread, and once progress reaches 100 it hides the overlay and clears the view's
 * animation flag.
 */
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Views;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// LoadingControl ViewModel
    /// </summary>
    public class LoadingControlViewModel : BindableBase
    {
        #region preate property
        /// <summary>
        /// Starts collapsed; within this class it is only ever set to Collapsed.
        /// </summary>
        private Visibility _loadingViewVisibility = Visibility.Collapsed;
        private string _loadingDescription = string.Empty;
        private string _loadingPercentage = string.Empty;
        private int _loadingValue;
        #endregion
        #region property
        public Visibility LoadingViewVisibility
        {
            get { return _loadingViewVisibility; }
            set { SetProperty(ref _loadingViewVisibility, value); }
        }

        public string LoadingDescription
        {
            get { return _loadingDescription; }
            set { SetProperty(ref _loadingDescription, value); }
        }

        public string LoadingPercentage
        {
            get { return _loadingPercentage; }
            set { SetProperty(ref _loadingPercentage, value); }
        }

        public int LoadingValue
        {
            get { return _loadingValue; }
            set { SetProperty(ref _loadingValue, value); }
        }
        #endregion
        #region Constructors
        public LoadingControlViewModel()
        {
        }
        #endregion

        #region Method
        
        /// <summary>
        /// LoadingProgress
        /// </summary>
        public void LoadingProgress(string msg, int percentage)
        {
            // Invoke runs the update synchronously on the UI thread, so the caller blocks until it
            // is applied. Progress only moves forward: after calls with 30, 20 and 100, the 20 is
            // ignored. The check for 100 runs even when the update was skipped, so a repeated 100
            // still collapses the view. A report above 100 is stored but never matches that check.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (LoadingValue < percentage)
                {
                    LoadingDescription = msg;
                    LoadingValue = percentage;
                    LoadingPercentage = percentage.ToString() + "%";
                }

                if (LoadingValue == 100)
                {
                    LoadingViewVisibility = Visibility.Collapsed;
                    LoadingControl.bAnimation = false;
                }
            });
        }
        #endregion
    }
}

/*
 * Backs the apply-preset alert view as a Prism navigation target with apply and cancel commands.
 * Both commands are built lazily on first read and then cached. Because IsNavigationTarget accepts
 * every request, Prism reuses the existing instance for any navigation to this view instead of
 * creating a new one.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingApplyPresetAlertViewModel : INavigationAware
    {
        #region Fields
        private DelegateCommand<object> _applyButtonCommand;
        private DelegateCommand<object> _cancelButtonCommand;
        #endregion

        #region Properties

        /// <summary>
        /// The null-coalescing assignment builds the command only once, so a binding that reads the
        /// property again gets the same instance.
        /// </summary>
        public DelegateCommand<object> ApplyButtonCommand => _applyButtonCommand ?? (_applyButtonCommand = new DelegateCommand<object>(ExecuteApplyButtonCommand));
        public DelegateCommand<object> CancelButtonCommand => _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand<object>(ExecuteCancelButtonCommand));

        #endregion
        #region Navigation

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion

        #region Private Methods

        private void ExecuteApplyButtonCommand(object data)
        {

        }

        private void ExecuteCancelButtonCommand(object data)
        {

        }

        #endregion

        #region Constructor

        public AutoOverclockingApplyPresetAlertViewModel()
        {
        }

        #endregion
    }
}

/*
 * Wraps a FriendsWidgetListDropdownViewModel in a bindable property. SendRaisePropteryChange
 * raises a change for ViewModel without replacing the object, so bound views re-read its members.
 */
using IXVEVO.UnifiedLogin.ViewModels;
using Prism.Mvvm;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class ObservableFriendsDropwDownViewModelObject : BindableBase
    {
        private FriendsWidgetListDropdownViewModel _viewModel;
        public FriendsWidgetListDropdownViewModel ViewModel
        {
            get { return _viewModel; }
            set { SetProperty(ref _viewModel, value); }
        }

        public ObservableFriendsDropwDownViewModelObject(FriendsWidgetListDropdownViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public void SendRaisePropteryChange()
        {
            RaisePropertyChanged("ViewModel");
        }
    }
}

/*
 * Wraps a FriendsWidgetListItemViewModel in a bindable property. SendRaisePropteryChange raises a
 * change for ViewModel without replacing the object, so bound views re-read its members.
 */
using IXVEVO.UnifiedLogin.ViewModels;
using Prism.Mvvm;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class ObservableFriendsItemViewModelObject : BindableBase
    {
        private FriendsWidgetListItemViewModel _viewModel;
        public FriendsWidgetListItemViewModel ViewModel
        {
            get { return _viewModel; }
            set { SetProperty(ref _viewModel, value); }
        }

        public ObservableFriendsItemViewModelObject(FriendsWidgetListItemViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public void SendRaisePropteryChange()
        {
            RaisePropertyChanged("ViewModel");
        }
    }

}

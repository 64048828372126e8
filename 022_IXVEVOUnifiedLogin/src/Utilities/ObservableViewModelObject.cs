/*
 * Bindable holder for any view model object. Assigning a different reference raises a change
 * notification, and assigning the same reference raises none.
 */
using Prism.Mvvm;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class ObservableViewModelObject : BindableBase
    {
        private object _viewModel;
        public object ViewModel
        {
            get { return _viewModel; }
            set { SetProperty(ref _viewModel, value); }
        }

        public ObservableViewModelObject(object viewModel)
        {
            ViewModel = viewModel;
        }
    }
}

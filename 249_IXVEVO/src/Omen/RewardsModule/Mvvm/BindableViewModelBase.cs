using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Mvvm
{
    /// <summary>
    /// Sets the DataContext of the View to the corresponding ViewModel
    /// </summary>
    public abstract class BindableViewModelBase<TViewModel> : UserControl
    {
        /// <summary>
        /// The ViewModel to bind to
        /// </summary>
        protected TViewModel ViewModel { get; }

        /// <summary>Constructor</summary>
        protected BindableViewModelBase(TViewModel viewModel)
        {
            // The same instance is kept for code-behind use and set as DataContext, so bindings in
            // the view and code-behind address one object.
            ViewModel = viewModel;
            DataContext = viewModel;
        }
    }
}

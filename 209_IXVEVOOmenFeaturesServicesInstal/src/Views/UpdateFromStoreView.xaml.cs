/*
 * Code-behind for a XAML view that loads its markup and binds it to a new
 * UpdateFromStoreViewModel.
 */
using IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Views
{
    /// <inheritdoc cref="UpdateFromStoreView" />
    public partial class UpdateFromStoreView
	{
        /// <inheritdoc cref="UpdateFromStoreView" />
        public UpdateFromStoreView()
		{
            InitializeComponent();
            // Each view instance creates its own view model, and bindings in the markup resolve
            // against it.
            DataContext = new UpdateFromStoreViewModel();
        }
    }
}

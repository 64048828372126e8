/*
 * Code-behind for the exit-confirm dialog; it builds its own view model and sets it as the
 * DataContext after InitializeComponent.
 */
using IXVEVO.Omen.SharedSettings.DPI;
using IXVEVO.Omen.Features.Services.GameStore.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.GameStore.Module.Views
{
    public partial class GameStoreExitConfirmDialog : ScaledDialog
    {
        public GameStoreExitConfirmDialog()
        {
            InitializeComponent();
            DataContext = new GameStoreExitConfirmDialogModel();
        }
    }
}

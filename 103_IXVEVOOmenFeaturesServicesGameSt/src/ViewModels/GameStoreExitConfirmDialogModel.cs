/*
 * Backs the exit-confirm dialog. OK closes the application's main window, while Close raises the
 * base class's request-close event, so only the dialog goes away.
 */
using IXVEVO.Omen.Core.Common.DialogAware;
using Prism.Commands;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.GameStore.Module.ViewModels
{
    public class GameStoreExitConfirmDialogModel : DialogAwareBindableBase
    {
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand OkCommand { get; set; }

        public GameStoreExitConfirmDialogModel()
        {
            CloseCommand = new DelegateCommand(CloseExecute);
            OkCommand = new DelegateCommand(YesCommandExecute);
            var componentWindow = Application.Current.MainWindow;
        }

        /// <summary>
        /// Does not check downloads again; the main window closes even with downloads running.
        /// </summary>
        private void YesCommandExecute()
        {
            SystemCommands.CloseWindow(Application.Current.MainWindow);
        }

        // Click cancel Exit this dialog
        private void CloseExecute()
        {
            RaiseRequestCloseEvent();
        }
    }
}

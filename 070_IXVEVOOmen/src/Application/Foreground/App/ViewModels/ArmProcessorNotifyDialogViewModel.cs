/*
 * Builds the view model for a dialog that tells the user about an ARM processor. On construction
 * it prepares a shared confirm-dialog model holding the localized message, a warning-style header
 * with the error title and icon, and no button collection. It exposes a command that closes the
 * dialog through the view's IErrorDialogView.Close.
 */
using IXVEVO.Omen.Application.Foreground.App.Properties;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.Application.Foreground.App.ViewModels
{
    internal class ArmProcessorNotifyDialogViewModel
    {
        public DelegateCommand<IErrorDialogView> CloseCommand { get; }
        public CommonConfirmDialogViewModel CommonDialogVM { get; set; }

        public ArmProcessorNotifyDialogViewModel()
        {
            // The command parameter is the dialog view itself, passed from the binding, so the
            // window can be closed without this view model holding a reference to it.
            CloseCommand = new DelegateCommand<IErrorDialogView>((dialogWindow) =>
            {
                ExecuteCloseApplication(dialogWindow);
            });
            CommonDialogVM = GetCommonDialogVM();

        }


        private CommonConfirmDialogViewModel GetCommonDialogVM()
        {
            var commonDialogViewModel = new CommonConfirmDialogViewModel();
            // Set message text; preferred width is 600
            commonDialogViewModel.TextBorderMaxWidth = 600;
            commonDialogViewModel.DialogContent = new IXVEVO.Omen.Core.UI.Common.Models.MenuItem()
            {
                MenuName = Properties.Resources.Text_ARM_Processor_Msg,
                MenuVisibility = true
            };

            commonDialogViewModel.ButtonCollection = null;

            // Set Icon and Header for Dialog
            var commonDialogHeaderViewModel = commonDialogViewModel.HeaderItem as CommonConfirmDialogHeaderViewModel;
            commonDialogHeaderViewModel.HeaderBackgroundType = HeaderBackgroundTypes.Warning;

            commonDialogViewModel.HeaderItem.MenuName = Core.UI.Common.Properties.Resources.Error;
            // Pack URI into the shared UI assembly, so the icon resolves from that assembly's
            // resources rather than this one's.
            commonDialogViewModel.HeaderItem.MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/error-white.png";

            return commonDialogViewModel;
        }

        private void ExecuteCloseApplication(IErrorDialogView errorDialogView)
        {
            CloseDialog(errorDialogView);
        }

        private void CloseDialog(IErrorDialogView errorDialogView)
        {
            errorDialogView.Close();
        }
    }
}

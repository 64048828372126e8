/*
 * Builds the view model for an error-styled dialog that shows the retail-mode message. A close
 * command bound to the dialog view closes it.
 */
using Prism.Commands;

namespace IXVEVO.Omen.Application.Foreground.App.ViewModels
{
  internal class RetailModeNotifyDialogViewModel
  {
    public DelegateCommand<IErrorDialogView> CloseCommand { get; }

    public Core.UI.Common.ViewModels.CommonConfirmDialogViewModel CommonDialogVM { get; set; }

    public RetailModeNotifyDialogViewModel()
    {
      CloseCommand = new DelegateCommand<IErrorDialogView>(
        (dialogWindow) => ExecuteCloseApplication(dialogWindow)
      );

      this.CommonDialogVM = GetCommonDialogVM();
    }

    private Core.UI.Common.ViewModels.CommonConfirmDialogViewModel GetCommonDialogVM()
    {
      var commonDialogVM = new Core.UI.Common.ViewModels.CommonConfirmDialogViewModel
      {
        TextBorderMaxWidth = 600
      };
      commonDialogVM.DialogContent = new Core.UI.Common.Models.MenuItem() {
        MenuName = Properties.Resources.Text_Retail_Mode_Msg,
        MenuVisibility = true
      };
      // The button collection is cleared, so closing depends on CloseCommand.
      commonDialogVM.ButtonCollection = null;
      ((Core.UI.Common.ViewModels.CommonConfirmDialogHeaderViewModel)commonDialogVM.HeaderItem).HeaderBackgroundType = Core.UI.Common.Enums.HeaderBackgroundTypes.Error;
      commonDialogVM.HeaderItem.MenuName = Core.UI.Common.Properties.Resources.Error;
      // A pack URI pointing to the error icon in the common UI assembly.
      commonDialogVM.HeaderItem.MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/error-white.png";
      return commonDialogVM;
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

/*
 * Window that shows a caller-supplied SModeNotifyDialogViewModel and implements IErrorDialogView
 * so commands bound in that view model can close it.
 */
using IXVEVO.Omen.Application.Foreground.App.ViewModels;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using System.Windows;

namespace IXVEVO.Omen.Application.Foreground.App.Views
{
    internal sealed partial class SModeNotifyDialog : Window, IErrorDialogView
    {
        internal SModeNotifyDialog(SModeNotifyDialogViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        void IErrorDialogView.Close()
        {
            Close();
        }
    }
}

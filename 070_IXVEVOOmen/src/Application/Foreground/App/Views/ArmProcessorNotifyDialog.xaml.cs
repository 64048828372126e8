/*
 * Dialog that builds its own view model and carries out IErrorDialogView's Close by calling
 * Window.Close.
 */
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Extensions;

namespace IXVEVO.Omen.Application.Foreground.App.Views;

internal partial class ArmProcessorNotifyDialog : Window, IErrorDialogView
{
    internal ArmProcessorNotifyDialog()
    {
        InitializeComponent();
        DataContext = new ViewModels.ArmProcessorNotifyDialogViewModel();
    }

    void IErrorDialogView.Close()
    {
        Close();
    }
}

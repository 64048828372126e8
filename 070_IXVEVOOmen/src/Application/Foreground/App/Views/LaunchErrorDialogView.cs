/*
 * Error dialog bound to a view model the caller supplies. Callers close it through
 * IErrorDialogView.
 */
using System.Windows;
using IXVEVO.Omen.Application.Foreground.App.ViewModels;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Application.Foreground.App.Views;

internal sealed partial class LaunchErrorDialogView : Window, IErrorDialogView
{
    internal LaunchErrorDialogView(LaunchErrorDialogViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    /// <summary>
    /// Callers holding only the interface can close the window this way.
    /// </summary>
    void IErrorDialogView.Close()
    {
        Close();
    }
}

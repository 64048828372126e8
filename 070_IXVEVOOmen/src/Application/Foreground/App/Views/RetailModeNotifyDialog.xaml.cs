/*
 * Window for the retail-mode notice: it creates its own view model and implements IErrorDialogView
 * so that view model can close it without knowing the window type.
 */
using IXVEVO.Omen.Application.Foreground.App.ViewModels;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.DPI;
using Prism.Events;
using System.Windows;

namespace IXVEVO.Omen.Application.Foreground.App.Views
{
    internal partial class RetailModeNotifyDialog : Window, IErrorDialogView
    {
        internal RetailModeNotifyDialog()
        {
            InitializeComponent();
            DataContext = new RetailModeNotifyDialogViewModel();
        }

        void IErrorDialogView.Close()
        {
            Close();
        }
    }
}

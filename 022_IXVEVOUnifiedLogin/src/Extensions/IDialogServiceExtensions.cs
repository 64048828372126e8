/*
 * Adds a ShowDialog overload that can first bring the application's main window forward, then
 * opens the named Prism dialog with the given parameters and callback.
 */
namespace IXVEVO.UnifiedLogin.Extensions
{
    using Prism.Services.Dialogs;
    using System.Windows;
    using System;
    using System.Windows.Automation.Peers;

    public static class IDialogServiceExtensions
    {
        public static void ShowDialog(this IDialogService dialogService, string name, IDialogParameters parameters, Action<IDialogResult> callback, bool forceToForeground)
        {
            if (forceToForeground)
            {
                if (!Application.Current.MainWindow.IsVisible) {
                    Application.Current.MainWindow.Show();
                }

                if (Application.Current.MainWindow.WindowState == WindowState.Minimized) {
                    Application.Current.MainWindow.WindowState = WindowState.Normal;
                }

                Application.Current.MainWindow.Activate();
                // Setting Topmost to true and then back to false lifts the window above others,
                // then releases the pin so it stays in normal z-order.
                Application.Current.MainWindow.Topmost = true;  // important
                Application.Current.MainWindow.Topmost = false; // important
                Application.Current.MainWindow.Focus();         // important
            }
            // The dialog opens in both cases; with forceToForeground false the main window is left
            // as it is.
            dialogService.ShowDialog(name, parameters, callback);
        }
    }
}

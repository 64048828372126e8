/*
 * Code-behind for the download dialog. It closes itself when its XAML-supplied view model raises
 * OnRequestClose, sending Close through the Dispatcher onto the UI thread. Pressing the left mouse
 * button anywhere on the window lets the user drag it.
 */
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.Features.Services.Install.Installer.Module.ViewModels;
using System;

namespace IXVEVO.Omen.Features.Services.Install.Installer.Module.Views
{
    /// <summary>
    /// Interaction logic for DownloadWindow.xaml
    /// </summary>
    public partial class DownloadWindow : Window
    {
        public DownloadWindow()
        {
            InitializeComponent();
            // DataContext is set by InitializeComponent from XAML; any other type leaves the
            // window without the close hook.
            if (this.DataContext is DownloadWindowViewModel)
            {
                (this.DataContext as DownloadWindowViewModel).OnRequestClose += (s, e) =>  this.Dispatcher.Invoke(new Action(() => this.Close()));
            }
            this.MouseDown += new MouseButtonEventHandler(MainWindow_MouseDown);
        }

        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, which is why both the button and its
            // state are checked first.
            if (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }
    }
}

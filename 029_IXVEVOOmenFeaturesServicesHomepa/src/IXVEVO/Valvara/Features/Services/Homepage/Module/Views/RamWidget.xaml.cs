/*
 * Code-behind for a RAM widget that stops its view model's updating while the application's main
 * window is minimized and resumes it when the window is normal or maximized. It also records
 * analytics when the upgrade icon is hovered or the upgrade tip popup appears.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.Features.Services.Games.Common;
using IXVEVO.Omen.Features.Services.Games.Module;
using IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    public partial class RamWidget:UserControl
    {
        public RamWidget()
        {
            InitializeComponent();

            // The main window must already exist when the widget is constructed.
            Application.Current.MainWindow.StateChanged += MainWindowOnStateChanged;
        }

        private void MainWindowOnStateChanged(object sender, EventArgs e)
        {
            var window = sender as Window;
            if(null != window)
            {
                // If DataContext is not yet a RamWidgetViewModel, the state change is ignored and
                // updating keeps its current setting.
                var viewModel = DataContext as RamWidgetViewModel;
                if(null != viewModel)
                {
                    switch(window.WindowState)
                    {
                        case WindowState.Minimized:
                            viewModel.KeepUpdating = false;
                            break;
                        case WindowState.Normal:
                        case WindowState.Maximized:
                            viewModel.KeepUpdating = true;
                            break;
                    }
                }
            }
        }

        private void UpgradeIcon_MouseEnter(object sender, MouseEventArgs e)
        {
            HomeModuleAnalytics.TrackHoverRAMWidgetUpgradeIconEvent();
        }

        private void PopupTips_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only showing the tip is tracked; hiding it records nothing.
            if((bool)e.NewValue)
            {
                HomeModuleAnalytics.TrackRamWigetUpgradeTipView();
            }
        }
    }
}

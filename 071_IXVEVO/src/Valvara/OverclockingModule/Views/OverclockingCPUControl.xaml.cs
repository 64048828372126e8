/*
 * Passes the CPU overclocking view's measured layout sizes into its view model. The height of
 * spTop and the width of GridSliderArea are copied on Loaded and on every SizeChanged, and
 * SizeChanged also copies that grid's height. Mouse entry over a grid is forwarded to a view model
 * command.
 */
using IXVEVO.Omen.OverclockingModule.Models;
using System.Windows.Controls;
using System.Windows;
using IXVEVO.Omen.OverclockingModule.ViewModels;
using System.Windows.Input;

namespace IXVEVO.Omen.OverclockingModule.Views
{
    /// <summary>
    /// OverclockingCPUControl.xaml 的交互逻辑
    /// </summary>
    public partial class OverclockingCPUControl : UserControl
    {
        #region 变量
        private OverclockingCPUControlViewModel viewModel; 

        #endregion
        #region 方法

        public OverclockingCPUControl()
        {
            InitializeComponent();
            // Relies on InitializeComponent having set a DataContext that implements
            // IOverclockingViewModel. When InitalizeCheck returns false, no handlers are attached
            // and the view model never receives sizes.
            if (!(this.DataContext as IOverclockingViewModel).InitalizeCheck())
            {
                return;
            }
            viewModel = this.DataContext as OverclockingCPUControlViewModel;
            if (viewModel != null)
            {
                // Handlers are attached only when the DataContext is an
                // OverclockingCPUControlViewModel, so both size handlers can use viewModel without
                // checking it.
                this.Loaded += OverclockingCPUControl_Loaded;
                this.SizeChanged += OverclockingCPUControl_SizeChanged;
            }
        }

        private void OverclockingCPUControl_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel.GDSliderAreaHeigh = this.spTop.ActualHeight;
            viewModel.CoreRadioWidth = this.GridSliderArea.ActualWidth;
            viewModel.CoreVoltageWidth = this.GridSliderArea.ActualWidth;
        }

        private void OverclockingCPUControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            viewModel.GDSliderAreaHeigh = this.spTop.ActualHeight;
            viewModel.CoreRadioWidth = this.GridSliderArea.ActualWidth;
            viewModel.CoreVoltageWidth = this.GridSliderArea.ActualWidth;
            viewModel.CoreVoltageHeight = this.GridSliderArea.ActualHeight;

        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (viewModel != null)
            {
                // The sender's Name is the command parameter, so each grid that uses this handler
                // needs a Name to identify it.
                viewModel.GridAreaMouseEnter.Execute((sender as Grid).Name);
            }
        } 
        #endregion
    }
}

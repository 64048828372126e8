/*
 * Gives the carousel's view model a new ProgressBar when the control is built; the view model is
 * read from DataContext after InitializeComponent, so it must be set by then.
 */
using IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// Interaction logic for CarouselControl.xaml
    /// </summary>
    public partial class CarouselControl : UserControl
    {
        private CarouselControlViewModel _vm;

        public CarouselControl()
        {
            InitializeComponent();

            _vm = this.DataContext as CarouselControlViewModel;
            
            _vm.ProgressBar = new ProgressBar();
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.ViewModels;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Views
{
    /// <summary>
    /// Tab menu of the main window: the pages of the first gear in a row. The main window is built
    /// before the modules are, so the shared MenuControlViewModel is looked up once the control is
    /// loaded, after MenuModule registered it.
    /// </summary>
    public partial class SubMenuControl : UserControl
    {
        public SubMenuControl()
        {
            InitializeComponent();
        }

        private void SubMenuControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is MenuControlViewModel)
            {
                return;
            }
            ViewModelLocationProvider.AutoWireViewModelChanged(this, (view, viewModel) => ((FrameworkElement)view).DataContext = viewModel);
        }
    }
}

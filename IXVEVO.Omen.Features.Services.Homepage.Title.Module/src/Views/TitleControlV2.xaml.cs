using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Homepage.Title.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.Homepage.Title.Module.Views
{
    /// <summary>
    /// Title bar of the main window: the window buttons of TitleControlV2ViewModel.
    /// </summary>
    public partial class TitleControlV2 : UserControl
    {
        public TitleControlV2()
        {
            InitializeComponent();
            DataContext = new TitleControlV2ViewModel();
        }
    }
}

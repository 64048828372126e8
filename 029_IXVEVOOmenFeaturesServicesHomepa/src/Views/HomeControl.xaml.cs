using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    /// <summary>
    /// Interaction logic for HomeControl.xaml
    /// </summary>
    public partial class HomeControl : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the module creates one instance and may add it to two regions.
        /// </summary>
        public HomeControl()
        {
            InitializeComponent();
        }
    }
}

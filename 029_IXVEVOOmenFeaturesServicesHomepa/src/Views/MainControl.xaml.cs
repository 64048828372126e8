using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the view holds no logic of its own.
        /// </summary>
        public MainControl()
        {
            InitializeComponent();
        }
    }
}

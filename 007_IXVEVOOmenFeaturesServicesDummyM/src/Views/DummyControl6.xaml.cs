using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for DummyControl6.xaml
    /// </summary>
    public partial class DummyControl6 : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the matching XAML.
        /// </summary>
        public DummyControl6()
        {
            InitializeComponent();
        }
    }
}

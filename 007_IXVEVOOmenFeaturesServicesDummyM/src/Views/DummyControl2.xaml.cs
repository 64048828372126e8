using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for DummyControl2.xaml
    /// </summary>
    public partial class DummyControl2 : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the matching XAML.
        /// </summary>
        public DummyControl2()
        {
            InitializeComponent();
        }
    }
}

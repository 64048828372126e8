using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for DummyControl9.xaml
    /// </summary>
    public partial class DummyControl9 : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the matching XAML.
        /// </summary>
        public DummyControl9()
        {
            InitializeComponent();
        }
    }
}

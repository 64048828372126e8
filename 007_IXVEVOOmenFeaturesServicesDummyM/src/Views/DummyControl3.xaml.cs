using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for DummyControl3.xaml
    /// </summary>
    public partial class DummyControl3 : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the matching XAML.
        /// </summary>
        public DummyControl3()
        {
            InitializeComponent();
        }
    }
}

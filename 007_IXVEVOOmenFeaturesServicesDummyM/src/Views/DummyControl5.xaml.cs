using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for DummyControl5.xaml
    /// </summary>
    public partial class DummyControl5 : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the matching XAML.
        /// </summary>
        public DummyControl5()
        {
            InitializeComponent();
        }
    }
}

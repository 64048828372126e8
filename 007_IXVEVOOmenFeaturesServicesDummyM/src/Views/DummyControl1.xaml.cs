using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for DummyControl1.xaml
    /// </summary>
    public partial class DummyControl1 : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the matching XAML; without it the control stays empty.
        /// </summary>
        public DummyControl1()
        {
            InitializeComponent();
        }
    }
}

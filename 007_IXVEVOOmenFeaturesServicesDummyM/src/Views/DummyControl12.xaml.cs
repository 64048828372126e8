/*
 * Code-behind for a view that DummyModule registers for navigation; the constructor only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for DummyControl12.xaml
    /// </summary>
    public partial class DummyControl12 : UserControl
    {
        public DummyControl12()
        {
            InitializeComponent();
        }
    }
}

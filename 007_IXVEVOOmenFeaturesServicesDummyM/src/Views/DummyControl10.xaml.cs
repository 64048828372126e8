/*
 * Code-behind for a view that DummyModule registers for navigation; the constructor only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for DummyControl10.xaml
    /// </summary>
    public partial class DummyControl10 : UserControl
    {
        public DummyControl10()
        {
            InitializeComponent();
        }
    }
}

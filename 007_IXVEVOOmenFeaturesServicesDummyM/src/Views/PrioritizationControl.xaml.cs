/*
 * Code-behind for the panel that DummyControl11ViewModel shows first, under the Prioritization
 * tab; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for PrioritizationControl.xaml
    /// </summary>
    public partial class PrioritizationControl : UserControl
    {
        public PrioritizationControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the panel that the Preset menu item in DummyControl11ViewModel shows; it only
 * loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.Views
{
    /// <summary>
    /// Interaction logic for PresetControl1.xaml
    /// </summary>
    public partial class PresetControl1 : UserControl
    {
        public PresetControl1()
        {
            InitializeComponent();
        }
    }
}

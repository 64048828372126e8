/*
 * Code-behind for the display control view, which only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.JawaDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for JawaDisplayControl.xaml
    /// </summary>
    public partial class JawaDisplayControl : UserControl
    {
        public JawaDisplayControl()
        {
            InitializeComponent();
        }
    }
}

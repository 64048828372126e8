/*
 * Code-behind that only loads the XAML-defined static colour picker; it has no logic of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for StaticColorPicker.xaml
    /// </summary>
    public partial class StaticColorPicker : UserControl
    {
        public StaticColorPicker()
        {
            InitializeComponent();
        }
    }
}

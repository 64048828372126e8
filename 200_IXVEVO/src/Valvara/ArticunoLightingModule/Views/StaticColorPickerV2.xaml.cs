/*
 * Code-behind that only loads the XAML-defined second version of the static colour picker, without
 * logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for StaticColorPickerV2.xaml
    /// </summary>
    public partial class StaticColorPickerV2 : UserControl
    {
        public StaticColorPickerV2()
        {
            InitializeComponent();
        }
    }
}

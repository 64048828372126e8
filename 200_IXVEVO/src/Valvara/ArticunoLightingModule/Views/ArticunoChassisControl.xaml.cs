/*
 * Code-behind that only loads the XAML-defined chassis control; it has no logic of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ArticunoChassisControl.xaml
    /// </summary>
    public partial class ArticunoChassisControl : UserControl
    {
        public ArticunoChassisControl()
        {
            InitializeComponent();
        }
    }
}

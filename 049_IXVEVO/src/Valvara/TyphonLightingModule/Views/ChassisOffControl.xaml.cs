/*
 * Code-behind for a user control whose layout lives only in XAML; the constructor just loads it.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisOffControl.xaml
    /// </summary>
    public partial class ChassisOffControl : UserControl
    {
        public ChassisOffControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML-only user control; the constructor loads the markup and adds nothing
 * else.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisStaticColorControl.xaml
    /// </summary>
    public partial class ChassisStaticColorControl : UserControl
    {
        public ChassisStaticColorControl()
        {
            InitializeComponent();
        }
    }
}

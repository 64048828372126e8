/*
 * Code-behind for the view that ChassisStaticColorControlV2 places in its content slot; all layout
 * and behavior come from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisStaticColorControlV2U2.xaml
    /// </summary>
    public partial class ChassisStaticColorControlV2U2 : UserControl
    {
        public ChassisStaticColorControlV2U2()
        {
            InitializeComponent();
        }
    }
}

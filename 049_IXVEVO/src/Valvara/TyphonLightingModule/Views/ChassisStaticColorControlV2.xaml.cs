/*
 * User control that places a ChassisStaticColorControlV2U2 inside its ChassisStaticColorContentV2
 * element at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisStaticColorControlV2.xaml
    /// </summary>
    public partial class ChassisStaticColorControlV2 : UserControl
    {
        public ChassisStaticColorControlV2()
        {
            InitializeComponent();

            // Must follow InitializeComponent, since the named element exists only after the XAML
            // loads.
            ChassisStaticColorContentV2.Content = new ChassisStaticColorControlV2U2();
        }
    }
}

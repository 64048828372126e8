/*
 * Code-behind for the chassis static-color view that positions its zones and image after the XAML
 * loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.PerseusLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisStaticColorControl.xaml
    /// </summary>
    public partial class ChassisStaticColorControl : UserControl
    {
        public ChassisStaticColorControl()
        {
            InitializeComponent();
            // The zones and image get the same 136-unit left margin so they stay aligned.
            StaticColorZones.Margin = new Thickness(136, 0, 0, 0);
            StaticColorImage.Margin = new Thickness(136, 0, 0, 0);
        }
    }
}

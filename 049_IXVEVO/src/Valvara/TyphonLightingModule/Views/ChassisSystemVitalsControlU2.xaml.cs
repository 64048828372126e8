/*
 * Code-behind for the view that ChassisSystemVitalsControl places in its content slot; all layout
 * and behavior come from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisSystemVitalsControlU2.xaml
    /// </summary>
    public partial class ChassisSystemVitalsControlU2 : UserControl
    {
        public ChassisSystemVitalsControlU2()
        {
            InitializeComponent();
        }
    }
}

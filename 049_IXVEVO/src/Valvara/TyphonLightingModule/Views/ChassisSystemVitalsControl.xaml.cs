/*
 * User control that places a ChassisSystemVitalsControlU2 inside its ChassisSystemVitalsContent
 * element at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisSystemVitalsControl.xaml
    /// </summary>
    public partial class ChassisSystemVitalsControl : UserControl
    {
        public ChassisSystemVitalsControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, since the named element exists only after the XAML
            // loads.
            ChassisSystemVitalsContent.Content = new ChassisSystemVitalsControlU2();
        }
    }
}

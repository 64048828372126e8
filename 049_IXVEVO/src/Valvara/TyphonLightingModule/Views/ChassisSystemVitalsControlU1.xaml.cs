/*
 * Code-behind for a user control defined entirely in its XAML; the constructor only loads that
 * markup and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisSystemVitalsControlU1.xaml
    /// </summary>
    public partial class ChassisSystemVitalsControlU1 : UserControl
    {
        public ChassisSystemVitalsControlU1()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the chassis off view, which loads its XAML and then shifts its main grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
   
    /// <summary>
    /// Interaction logic for ChassisOffControl.xaml
    /// </summary>
    public partial class ChassisOffControl : UserControl
    {
        public ChassisOffControl()
        {
            InitializeComponent();
            // Sets a fixed 100-unit left margin in code, replacing whatever margin the markup set.
            MainGrid.Margin = new Thickness(100, 0, 0, 0);
        }
    }
}

/*
 * Code-behind that only loads the XAML for the chassis lighting view, which has no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisLightingControl.xaml
    /// </summary>
    public partial class ChassisLightingControl : UserControl
    {
        public ChassisLightingControl()
        {
            InitializeComponent();
        }
    }
}

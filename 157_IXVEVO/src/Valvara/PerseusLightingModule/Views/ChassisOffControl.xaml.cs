/*
 * Code-behind for the chassis "off" view that positions its image after the XAML loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.PerseusLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisOffControl.xaml
    /// </summary>
    public partial class ChassisOffControl : UserControl
    {
        public ChassisOffControl()
        {
            InitializeComponent();
            // Replaces the whole XAML margin with a 136-unit left offset and zero elsewhere.
            ChassisoffControlImage.Margin = new Thickness(136, 0, 0, 0);
        }
    }
}

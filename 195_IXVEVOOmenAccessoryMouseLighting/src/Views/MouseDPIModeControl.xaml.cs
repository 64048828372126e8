/*
 * Code-behind for the DPI mode view; building it only loads the view's XAML markup, with no
 * further logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Views
{
    /// <summary>
    /// Interaction logic for MouseDPIModeControl.xaml
    /// </summary>
    public partial class MouseDPIModeControl : UserControl
    {
        public MouseDPIModeControl()
        {
            InitializeComponent();
        }
    }
}

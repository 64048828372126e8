/*
 * Code-behind for the static mode view; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Views
{
    public partial class MouseStaticModeControl : UserControl
    {
        public MouseStaticModeControl()
        {
            InitializeComponent();
        }
    }
}

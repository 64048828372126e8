/*
 * Code-behind for the off mode view; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Views
{
    public partial class MouseOffModeControl : UserControl
    {
        public MouseOffModeControl()
        {
            InitializeComponent();
        }
    }
}

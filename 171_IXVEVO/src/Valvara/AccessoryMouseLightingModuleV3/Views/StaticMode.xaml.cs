/*
 * Code-behind for a static-mode panel that sets its grid's left margin to 88 after loading the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Views
{
    public partial class StaticMode : UserControl
    {
        public StaticMode()
        {
            InitializeComponent();
            // Only the left side changes, because the other sides stay on the copied struct.
            var margin = StaticModeGrid.Margin;
            margin.Left = 88.0;
            StaticModeGrid.Margin = margin;
        }
    }
}

/*
 * Code-behind that only loads the XAML for the Snowflake main lighting view placed in the feature
 * region.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowflake
{
    /// <summary>
    /// Interaction logic for SnowflakeLightingControl.xaml
    /// </summary>
    public partial class SnowflakeLightingControl : UserControl
    {
        public SnowflakeLightingControl()
        {
            InitializeComponent();
        }
    }
}

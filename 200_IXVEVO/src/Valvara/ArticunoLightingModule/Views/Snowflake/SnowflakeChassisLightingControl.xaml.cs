/*
 * Code-behind that only loads the XAML for the Snowflake chassis lighting view, registered for
 * Snowflake devices.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowflake
{
    /// <summary>
    /// Interaction logic for SnowflakeChassisLightingControl.xaml
    /// </summary>
    public partial class SnowflakeChassisLightingControl : UserControl
    {
        public SnowflakeChassisLightingControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the Snowball chassis lighting control; its constructor only loads the XAML
 * markup.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowball
{
    /// <summary>
    /// Interaction logic for SnowballChassisLightingControl.xaml.
    /// </summary>
    public partial class SnowballChassisLightingControl
    {
        public SnowballChassisLightingControl()
        {
            InitializeComponent();
        }
    }
}

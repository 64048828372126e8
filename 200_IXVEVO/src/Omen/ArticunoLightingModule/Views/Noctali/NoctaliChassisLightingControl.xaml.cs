/*
 * Code-behind for the Noctali chassis lighting control; its constructor only loads the XAML.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Views.Noctali
{
    /// <summary>
    /// Interaction logic for NoctaliChassisLightingControl.xaml.
    /// </summary>
    public partial class NoctaliChassisLightingControl
    {
        public NoctaliChassisLightingControl() 
        {
            InitializeComponent();
        }
    }
}

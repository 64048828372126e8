namespace IXVEVO.Omen.ArticunoLightingModule.Views.Orisa
{
    /// <summary>
    /// Interaction logic for OrisaChassisLightingControl.xaml.
    /// </summary>
    public partial class OrisaChassisLightingControl
    {
        /// <summary>
        /// Loads the chassis lighting layout from XAML; named elements exist only after this.
        /// </summary>
        public OrisaChassisLightingControl() 
        {
            InitializeComponent();
        }
    }
}

namespace IXVEVO.Omen.ArticunoLightingModule.Views.Lapras
{
    /// <summary>
    /// Interaction logic for LaprasChassisLightingControl.xaml.
    /// </summary>
    public partial class LaprasChassisLightingControl
    {
        /// <summary>
        /// Loads the chassis lighting layout from XAML; named elements exist only after this.
        /// </summary>
        public LaprasChassisLightingControl() 
        {
            InitializeComponent();
        }
    }
}

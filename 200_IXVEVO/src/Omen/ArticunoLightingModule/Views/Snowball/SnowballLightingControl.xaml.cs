namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowball
{
    /// <summary>
    /// Interaction logic for SnowballLightingControl.xaml.
    /// </summary>
    public partial class SnowballLightingControl
    {
        /// <summary>
        /// Loads this lighting screen from XAML; named elements exist only after this call.
        /// </summary>
        public SnowballLightingControl() 
        { 
            InitializeComponent();
        }
    }
}

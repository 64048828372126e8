namespace IXVEVO.Omen.ArticunoLightingModule.Views.Orisa.Chassis
{
    /// <summary>
    /// Interaction logic for Logo.xaml.
    /// </summary>
    public partial class Logo
    {
        /// <summary>
        /// Loads the case picture from XAML; named elements exist only afterwards.
        /// </summary>
        public Logo()
        {
            InitializeComponent();
        }
    }
}

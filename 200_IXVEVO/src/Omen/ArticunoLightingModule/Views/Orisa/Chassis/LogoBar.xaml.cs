namespace IXVEVO.Omen.ArticunoLightingModule.Views.Orisa.Chassis
{
    /// <summary>
    /// Interaction logic for LogoBar.xaml.
    /// </summary>
    public partial class LogoBar
    {
        /// <summary>
        /// Loads the case picture from XAML; named elements exist only afterwards.
        /// </summary>
        public LogoBar()
        {
            InitializeComponent();
        }
    }
}

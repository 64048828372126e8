namespace IXVEVO.Omen.ArticunoLightingModule.Views.Orisa.Chassis
{
    /// <summary>
    /// Interaction logic for LogoBarCooler.xaml.
    /// </summary>
    public partial class LogoBarCooler
    {
        /// <summary>
        /// Loads the case picture from XAML; named elements exist only afterwards.
        /// </summary>
        public LogoBarCooler()
        {
            InitializeComponent();
        }
    }
}

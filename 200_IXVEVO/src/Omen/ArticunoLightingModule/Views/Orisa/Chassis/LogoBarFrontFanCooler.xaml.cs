namespace IXVEVO.Omen.ArticunoLightingModule.Views.Orisa.Chassis
{
    /// <summary>
    /// Interaction logic for LogoBarFrontFanCooler.xaml.
    /// </summary>
    public partial class LogoBarFrontFanCooler
    {
        /// <summary>
        /// Loads this case picture from XAML; named elements exist only after this.
        /// </summary>
        public LogoBarFrontFanCooler()
        {
            InitializeComponent();
        }
    }
}

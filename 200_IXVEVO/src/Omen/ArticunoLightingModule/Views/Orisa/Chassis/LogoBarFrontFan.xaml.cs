namespace IXVEVO.Omen.ArticunoLightingModule.Views.Orisa.Chassis
{
    /// <summary>
    /// Interaction logic for LogoBarFrontFan.xaml.
    /// </summary>
    public partial class LogoBarFrontFan
    {
        /// <summary>
        /// Loads this case picture from XAML; named elements exist only after this.
        /// </summary>
        public LogoBarFrontFan()
        {
            InitializeComponent();
        }
    }
}

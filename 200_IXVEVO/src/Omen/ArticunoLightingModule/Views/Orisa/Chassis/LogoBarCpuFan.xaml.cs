namespace IXVEVO.Omen.ArticunoLightingModule.Views.Orisa.Chassis
{
    /// <summary>
    /// Interaction logic for LogoBarCpuFan.xaml.
    /// </summary>
    public partial class LogoBarCpuFan
    {
        /// <summary>
        /// Loads the case picture from XAML; named elements exist only afterwards.
        /// </summary>
        public LogoBarCpuFan()
        {
            InitializeComponent();
        }
    }
}

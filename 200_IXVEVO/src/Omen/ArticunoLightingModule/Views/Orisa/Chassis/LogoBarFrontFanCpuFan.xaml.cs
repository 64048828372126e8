namespace IXVEVO.Omen.ArticunoLightingModule.Views.Orisa.Chassis
{
    /// <summary>
    /// Interaction logic for LogoBarFrontFanCpuFan.xaml.
    /// </summary>
    public partial class LogoBarFrontFanCpuFan
    {
        /// <summary>
        /// Loads this case picture from XAML; named elements exist only after this.
        /// </summary>
        public LogoBarFrontFanCpuFan()
        {
            InitializeComponent();
        }
    }
}

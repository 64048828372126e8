namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TyphonLightingControl.xaml
    /// </summary>
    public partial class TyphonLightingControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TyphonLightingControl"/> class.
        /// </summary>
        public TyphonLightingControl()
        {
            // Loads the XAML layout; until it runs, btnDim, BrightSlider, btnBright and
            // BrightnessMenuLabel are null and cannot be touched.
            this.InitializeComponent();
        }
    }
}

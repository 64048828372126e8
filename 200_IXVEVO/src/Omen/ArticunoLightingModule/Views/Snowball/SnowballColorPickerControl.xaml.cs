namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowball
{
    /// <summary>
    /// Interaction logic for SnowballColorPickerControl.xaml.
    /// </summary>
    public partial class SnowballColorPickerControl
    {
        /// <summary>
        /// Builds the colour picker screen from its XAML before any named element is used.
        /// </summary>
        public SnowballColorPickerControl()
        {
            InitializeComponent();
        }
    }
}

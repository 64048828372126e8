namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowball
{
    /// <summary>
    /// Interaction logic for SnowballCustomColorPicker.xaml.
    /// </summary>
    public partial class SnowballCustomColorPicker
    {
        /// <summary>
        /// Builds the custom colour picker from its XAML; named elements exist only afterwards.
        /// </summary>
        public SnowballCustomColorPicker()
        {
            InitializeComponent();
        }
    }
}

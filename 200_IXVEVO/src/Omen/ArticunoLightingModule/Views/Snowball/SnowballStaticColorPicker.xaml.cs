namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowball
{
    /// <summary>
    /// Interaction logic for SnowballStaticColorPicker.xaml.
    /// </summary>
    public partial class SnowballStaticColorPicker
    {
        /// <summary>
        /// Builds the static colour picker from its XAML; named elements exist only afterwards.
        /// </summary>
        public SnowballStaticColorPicker()
        {
            InitializeComponent();
        }
    }
}

namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowball
{
    /// <summary>
    /// Interaction logic for SnowballAnimationColorPicker.xaml.
    /// </summary>
    public partial class SnowballAnimationColorPicker
    {
        /// <summary>
        /// Builds the animated colour picker from its XAML before any named element is used.
        /// </summary>
        public SnowballAnimationColorPicker()
        {
            InitializeComponent();
        }
    }
}

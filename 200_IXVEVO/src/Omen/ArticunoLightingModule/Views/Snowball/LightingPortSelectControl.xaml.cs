namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowball
{
    /// <summary>
    /// Interaction logic for LightingPortSelectControl.xaml.
    /// </summary>
    public partial class LightingPortSelectControl
    {
        /// <summary>
        /// Builds the port choice screen from its XAML; named elements exist only afterwards.
        /// </summary>
        public LightingPortSelectControl()
        {
            InitializeComponent();
        }
    }
}

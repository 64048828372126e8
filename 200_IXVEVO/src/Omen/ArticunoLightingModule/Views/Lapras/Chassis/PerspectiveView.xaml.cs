namespace IXVEVO.Omen.ArticunoLightingModule.Views.Lapras.Chassis
{
    /// <summary>
    /// Interaction logic for perspectiveview.xaml.
    /// </summary>
    public partial class PerspectiveView
    {
        /// <summary>
        /// Loads the perspective picture from XAML; named elements exist only after this.
        /// </summary>
        public PerspectiveView()
        {
            InitializeComponent();
        }
    }
}

namespace IXVEVO.Omen.ArticunoLightingModule.Views.Lapras.Chassis
{
    /// <summary>
    /// Interaction logic for sideview.xaml.
    /// </summary>
    public partial class SideView
    {
        /// <summary>
        /// Loads the side picture from XAML; named elements exist only afterwards.
        /// </summary>
        public SideView()
        {
            InitializeComponent();
        }
    }
}

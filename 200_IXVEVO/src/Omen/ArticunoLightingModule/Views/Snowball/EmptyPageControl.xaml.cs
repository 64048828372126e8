namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowball
{
    /// <summary>
    /// Interaction logic for EmptyPageControl.xaml.
    /// </summary>
    public partial class EmptyPageControl
    {
        /// <summary>
        /// Builds the empty page from its XAML; the page has no code-behind logic.
        /// </summary>
        public EmptyPageControl()
        {
            InitializeComponent();
        }
    }
}

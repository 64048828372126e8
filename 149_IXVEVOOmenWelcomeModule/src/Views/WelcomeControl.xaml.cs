namespace IXVEVO.Omen.WelcomeModule.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WelcomeControl.xaml
    /// </summary>
    public partial class WelcomeControl : UserControl
    {
        /// <summary>
        /// The view holds no logic; its state comes from the welcome view model.
        /// </summary>
        public WelcomeControl() => InitializeComponent();
    }
}

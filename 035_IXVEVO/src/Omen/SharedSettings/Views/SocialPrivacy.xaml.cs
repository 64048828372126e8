namespace IXVEVO.Omen.SharedSettings.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SocialPrivacy.xaml
    /// </summary>
    public partial class SocialPrivacy : UserControl
    {
        /// <summary>
        /// Initializes an instance of <see cref="SocialPrivacy"/>.
        /// </summary>
        public SocialPrivacy()
        {
            // The XAML holds only an empty grid, so this control renders nothing.
            this.InitializeComponent();
        }
    }
}

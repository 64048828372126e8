namespace IXVEVO.Omen.SharedSettings.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NotificationSettings.xaml
    /// </summary>
    public partial class NotificationSettings : UserControl
    {
        /// <summary>
        /// Initializes an instance of <see cref="NotificationSettings"/>.
        /// </summary>
        public NotificationSettings()
        {
            // The view has no code-behind logic; the toggle and combo boxes exist only in the XAML
            // and get no bindings here.
            InitializeComponent();
        }
    }
}

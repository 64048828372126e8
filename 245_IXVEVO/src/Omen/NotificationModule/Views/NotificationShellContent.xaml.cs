/*
 * Code-behind for the notification shell content control, which only loads its XAML-defined
 * content when constructed.
 */
namespace IXVEVO.Omen.NotificationModule.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NotificationShellContent.xaml
    /// </summary>
    public partial class NotificationShellContent : UserControl
    {
        public NotificationShellContent()
        {
            this.InitializeComponent();
        }
    }
}

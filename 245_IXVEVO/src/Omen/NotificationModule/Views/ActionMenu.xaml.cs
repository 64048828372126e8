/*
 * Code-behind for the action menu control, which only loads its XAML-defined content when
 * constructed.
 */
namespace IXVEVO.Omen.NotificationModule.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ActionMenu.xaml
    /// </summary>
    public partial class ActionMenu : UserControl
    {
        public ActionMenu()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind for a user control whose only logic is loading its XAML-declared content when
 * constructed.
 */
namespace IXVEVO.Omen.ReleaseNotes.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NetworkUnavailableControl.xaml
    /// </summary>
    public partial class NetworkUnavailableControl : UserControl
    {
        public NetworkUnavailableControl()
        {
            InitializeComponent();
        }
    }
}

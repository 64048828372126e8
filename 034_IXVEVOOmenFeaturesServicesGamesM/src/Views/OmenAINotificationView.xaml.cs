/*
 * Code-behind that only loads the view's XAML content through InitializeComponent and adds no
 * behaviour of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    /// <summary>
    /// Interaction logic for OmenAINotificationView.xaml
    /// </summary>
    public partial class OmenAINotificationView : UserControl
    {
        public OmenAINotificationView()
        {
            InitializeComponent();
        }
    }
}

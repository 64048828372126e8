using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views.Widgets
{
    /// <summary>
    ///     Interaction logic for OmenAiWidget.xaml
    /// </summary>
    public partial class OmenAiWidget : UserControl
    {
        /// <summary>
        /// Loads OmenAiWidget.xaml; the toggle and its icon exist only after this call.
        /// </summary>
        public OmenAiWidget() => InitializeComponent();
    }
}

using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// Defines the <see cref="WidgetContainerControlView" />.
    /// </summary>
    public partial class WidgetContainerControlView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetContainerControlView"/> class.
        /// </summary>
        public WidgetContainerControlView()
        {
            // Builds the named tile parts from the XAML, so the background brush, title text and
            // content control exist only after this call.
            InitializeComponent();
        }
    }
}

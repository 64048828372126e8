/*
 * Code-behind that only builds its XAML-defined layout and adds no logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    public partial class WidgetContainerControlView : UserControl
    {
        public WidgetContainerControlView()
        {
            InitializeComponent();
        }

    }
}

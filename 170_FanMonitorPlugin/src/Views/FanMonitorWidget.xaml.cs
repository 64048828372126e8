using System.Windows.Controls;

namespace FanMonitorPlugin.Views
{
    /// <summary>
    /// The fan monitor widget's view: FanMonitorPlugin hands it out with its view model as
    /// DataContext.
    /// </summary>
    public partial class FanMonitorWidget : UserControl
    {
        public FanMonitorWidget()
        {
            InitializeComponent();
        }
    }
}

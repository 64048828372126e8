using System.Windows.Controls;

namespace SystemVitalsCompactPlugin.Views
{
    /// <summary>
    /// The compact widget's view: SystemVitalsCompactPlugin hands it out with its view model as
    /// DataContext.
    /// </summary>
    public partial class SystemVitalsCompactPluginWidget : UserControl
    {
        public SystemVitalsCompactPluginWidget()
        {
            InitializeComponent();
        }
    }
}

namespace IXVEVO.Omen.SharedSettings.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WidgetDashboard.xaml
    /// </summary>
    public partial class WidgetDashboard : UserControl
    {
        /// <summary>
        /// Initializes the an instance of <see cref="WidgetDashboard"/>.
        /// </summary>
        public WidgetDashboard()
        {
            // The widget check boxes and buttons have no bindings or handlers here.
            this.InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for JawaDisplayControl.xaml
    /// </summary>
    public partial class JawaDisplayControl : UserControl
    {
        public JawaDisplayControl()
        {
            InitializeComponent();
            // JawaContent exists only after InitializeComponent, so this must follow it; each new
            // display gets its own JawaV2UI instance.
            JawaContent.Content = new JawaV2UI();
        }
    }

    /// <summary>
    /// Interaction logic for JawaV2UI.xaml
    /// </summary>
    public partial class JawaV2UI : UserControl
    {
        public JawaV2UI()
        {
            InitializeComponent();
        }
    }
}

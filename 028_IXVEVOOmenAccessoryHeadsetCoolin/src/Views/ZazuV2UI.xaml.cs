using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.Views
{
    /// <summary>
    /// Interaction logic for ZazuV2UI.xaml
    /// </summary>
    public partial class ZazuV2UI : UserControl
    {
        /// <summary>
        /// Inner content that the Zazu panel places into its ZazuContent host.
        /// </summary>
        public ZazuV2UI()
        {
            InitializeComponent();        
        }
    }
}

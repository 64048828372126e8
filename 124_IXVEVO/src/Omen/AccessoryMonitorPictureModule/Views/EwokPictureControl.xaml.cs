/*
 * Loads the XAML layout, then fills the EwokContent element with a new EwokV2UI; that element
 * exists only after InitializeComponent runs.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// EwokPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class EwokPictureControl : UserControl
    {
        public EwokPictureControl()
        {
            InitializeComponent();

            EwokContent.Content = new EwokV2UI();
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.NetworkBoosterModule.Models;

namespace IXVEVO.Omen.NetworkBoosterModule.Views
{
	/// <summary>
	/// User specific app control for Network Booster
	/// </summary>
	public partial class PrioritizationControlV2 : UserControl
    {
        public PrioritizationControlV2()
        {
            InitializeComponent();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double scrollViewerHeight = this.AppListPanel.ActualHeight;
            // The 48 units are subtracted from the panel height for the fixed rows above the list;
            // a panel under 48 gives a Height of 0.
            this.AppListScrollViewer.Height = System.Math.Max(0, scrollViewerHeight - 48);

            double nameWidth = this.AppDataPanel.ActualWidth;
            // Assumes a HeaderItem exists at index 0; an empty list throws and the cast may yield
            // null.
            HeaderItem headerItem = this.AppHeaderItems.Items[0] as HeaderItem;
            // Example: a 900-wide panel gives 900 - 546 - 46 = 308 for the header and 228 for each
            // row.
            headerItem.AppNameWidth = nameWidth - 546 - 46;
            foreach (var item in this.AppInfoItems.Items)
            {
                (item as AppItem).AppNameWidth = headerItem.AppNameWidth - 80;
            }
        }        
    }
}

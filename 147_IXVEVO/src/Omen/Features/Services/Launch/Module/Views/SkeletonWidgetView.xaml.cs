/*
 * Code-behind for the SkeletonWidgetView user control; it only loads its markup and adds no logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// Interaction logic for SkeletonWidgetView.xaml
    /// </summary>
    public partial class SkeletonWidgetView : UserControl
    {
        public SkeletonWidgetView()
        {
            InitializeComponent();
        }
    }
}

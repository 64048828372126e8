/*
 * Code-behind for the fourth audio tip page; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PritaTor.Views.TutorialViews.TeachingTipViews
{
    public partial class TeachingTipPaginationViewAudio4 : UserControl
    {
        public TeachingTipPaginationViewAudio4()
        {
            InitializeComponent();
        }
    }
}

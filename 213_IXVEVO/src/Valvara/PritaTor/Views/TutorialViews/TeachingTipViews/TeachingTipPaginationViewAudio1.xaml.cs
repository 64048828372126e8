/*
 * Code-behind for the first audio tip page; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PritaTor.Views.TutorialViews.TeachingTipViews
{
    public partial class TeachingTipPaginationViewAudio1 : UserControl
    {
        public TeachingTipPaginationViewAudio1()
        {
            InitializeComponent();
        }
    }
}

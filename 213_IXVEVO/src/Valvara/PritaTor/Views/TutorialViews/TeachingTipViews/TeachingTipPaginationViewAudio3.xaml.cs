/*
 * Code-behind for the third audio tip page; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PritaTor.Views.TutorialViews.TeachingTipViews
{
    public partial class TeachingTipPaginationViewAudio3 : UserControl
    {
        public TeachingTipPaginationViewAudio3()
        {
            InitializeComponent();
        }
    }
}

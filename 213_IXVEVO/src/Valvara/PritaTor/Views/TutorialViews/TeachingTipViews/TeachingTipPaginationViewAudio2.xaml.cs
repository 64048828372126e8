/*
 * Code-behind for the second audio tip page; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PritaTor.Views.TutorialViews.TeachingTipViews
{
    public partial class TeachingTipPaginationViewAudio2 : UserControl
    {
        public TeachingTipPaginationViewAudio2()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the second camera tip page; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PritaTor.Views.TutorialViews.TeachingTipViews
{
    public partial class TeachingTipPaginationViewCamera2 : UserControl
    {
        public TeachingTipPaginationViewCamera2()
        {
            InitializeComponent();
        }
    }
}

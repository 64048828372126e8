/*
 * Code-behind for the third camera tip page; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PritaTor.Views.TutorialViews.TeachingTipViews
{
    public partial class TeachingTipPaginationViewCamera3 : UserControl
    {
        public TeachingTipPaginationViewCamera3()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the first camera tip page; the constructor only calls InitializeComponent, which
 * builds the controls declared in the page's XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PritaTor.Views.TutorialViews.TeachingTipViews
{
    /// <summary>
    /// Interaction logic for TeachingTipPaginationViewCamera1.xaml
    /// </summary>
    public partial class TeachingTipPaginationViewCamera1 : UserControl
    {
        public TeachingTipPaginationViewCamera1()
        {
            InitializeComponent();
        }
    }
}

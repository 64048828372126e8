/*
 * Code-behind for a Grid-derived tip control whose constructor only builds its XAML-declared
 * layout.
 */
using System.Windows.Controls;
using IXVEVO.Omen.PritaTor.ViewModels;

namespace IXVEVO.Omen.PritaTor.Views.TutorialViews
{
    public partial class TeachingTipControl : Grid
    {

        public TeachingTipControl()
        {
            InitializeComponent();
        }
    }
}

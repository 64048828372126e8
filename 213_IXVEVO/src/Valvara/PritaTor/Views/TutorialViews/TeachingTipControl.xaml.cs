using System.Windows.Controls;
using IXVEVO.Valvara.PritaTor.ViewModels;

namespace IXVEVO.Valvara.PritaTor.Views.TutorialViews
{
    public partial class TeachingTipControl : Grid
    {

        /// <summary>
        /// Derives from Grid, not UserControl, so its XAML root must also be a Grid.
        /// </summary>
        public TeachingTipControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * A cleaner tutorial tip panel with no code-side behaviour; everything visible is declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for CleanerTutorialTips_2.xaml
    /// </summary>
    public partial class CleanerTutorialTips_2 : UserControl
    {
        public CleanerTutorialTips_2()
        {
            // InitializeComponent builds the visual tree from the markup for this control.
            InitializeComponent();
        }
    }
}

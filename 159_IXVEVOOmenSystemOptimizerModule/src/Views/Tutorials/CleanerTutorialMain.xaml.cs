/*
 * A cleaner tutorial page built as a WPF user control, defined wholly in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for CleanerTutorialMain.xaml
    /// </summary>
    public partial class CleanerTutorialMain : UserControl
    {
        public CleanerTutorialMain()
        {
            // Loads and builds the XAML content; the constructor adds no logic of its own.
            InitializeComponent();
        }
    }
}

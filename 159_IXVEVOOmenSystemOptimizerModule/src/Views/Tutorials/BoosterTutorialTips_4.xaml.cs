/*
 * A tutorial tip panel whose content and layout come entirely from its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for BoosterTutorialTips_4.xaml
    /// </summary>
    public partial class BoosterTutorialTips_4 : UserControl
    {
        public BoosterTutorialTips_4()
        {
            // Loads the matching XAML, so the panel shows nothing without this call.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the main tutorial view; the constructor just loads its XAML content, with no
 * other logic.
 */
using IXVEVO.Omen.Core.Utilities.Extensions;
using System.Windows.Controls;


namespace IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for TutorialMain.xaml
    /// </summary>
    public partial class TutorialMain : UserControl
    {
        public TutorialMain()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind that loads the apply-preset alert's XAML content and fixes its size at 1200 by 776
 * device-independent units.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingApplyPresetAlert.xaml 的互動邏輯
    /// </summary>
    public partial class AutoOverclockingApplyPresetAlert : UserControl
    {
        public AutoOverclockingApplyPresetAlert()
        {
            this.InitializeComponent();
            this.Width = 1200;
            this.Height = 776;
        }
    }
}

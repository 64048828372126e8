/*
 * Code-behind for the confirmation view, which the module adds by name to the center region on
 * both feature paths.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingConfirmOCControl.xaml 的互動邏輯
    /// </summary>
    public partial class AutoOverclockingConfirmOCControl : UserControl
    {
        public AutoOverclockingConfirmOCControl()
        {
            InitializeComponent();
        }
    }
}

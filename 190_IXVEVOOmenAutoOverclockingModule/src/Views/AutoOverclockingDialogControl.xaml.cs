/*
 * Dialog code-behind that derives from ScaledDialog instead of UserControl and only loads its XAML
 * content in the constructor.
 */
using IXVEVO.Omen.Core.Common.DPI;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingDialogControl.xaml 的互動邏輯
    /// </summary>
    public partial class AutoOverclockingDialogControl : ScaledDialog
    {
        public AutoOverclockingDialogControl()
        {
            InitializeComponent();
        }
    }
}

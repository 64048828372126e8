/*
 * Creates the tutorial user control by loading its XAML layout, and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingTutorialControl.xaml 的交互逻辑
    /// </summary>
    public partial class AutoOverclockingTutorialControl : UserControl
    {
        public AutoOverclockingTutorialControl()
        {
            InitializeComponent();
        }
    }
}

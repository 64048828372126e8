/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// UnderVoltageTestMask.xaml
    /// </summary>
    public partial class UnderVoltageTestMask : UserControl
    {
        public UnderVoltageTestMask()
        {
            InitializeComponent();
        }
    }
}

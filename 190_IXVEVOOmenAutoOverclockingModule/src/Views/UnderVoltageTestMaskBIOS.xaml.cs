/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// Interaction logic for UnderVoltageTestMaskBIOS.xaml
    /// </summary>
    public partial class UnderVoltageTestMaskBIOS : UserControl
    {
        public UnderVoltageTestMaskBIOS()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a user control whose only logic is loading its XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for KBBasicAdvBtnControl.xaml
    /// </summary>
    public partial class KBBasicAdvBtnControl : UserControl
    {
        public KBBasicAdvBtnControl()
        {
            InitializeComponent();
        }
    }
}

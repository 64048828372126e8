/*
 * Code-behind that only loads the control's XAML layout and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class OCCStackSelect : UserControl
    {
        public OCCStackSelect()
        {
            InitializeComponent();
        }
    }
}

/*
 * User control code-behind that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    public partial class DateDropDowns : UserControl
    {
        public DateDropDowns()
        {
            InitializeComponent();
        }
    }
}

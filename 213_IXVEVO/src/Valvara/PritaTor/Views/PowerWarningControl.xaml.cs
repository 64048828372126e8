/*
 * Code-behind whose constructor loads the warning control's layout from XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PritaTor.Views;

public partial class PowerWarningControl : UserControl
{
    public PowerWarningControl()
    {
        InitializeComponent();
    }
}

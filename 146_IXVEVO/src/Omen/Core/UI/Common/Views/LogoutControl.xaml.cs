using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
///     Interaction logic for LogoutControl.xaml
/// </summary>
public partial class LogoutControl : UserControl
{
    /// <summary>
    /// Shows the logout text block declared in XAML.
    /// </summary>
    public LogoutControl()
    {
        InitializeComponent();
    }
}

using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
/// Interaction logic for LeftArrow.xaml
/// </summary>
public partial class LeftArrow : UserControl
{
    /// <summary>
    /// Draws the left chevron path with its drop shadow from XAML.
    /// </summary>
    public LeftArrow()
    {
        InitializeComponent();
    }
}

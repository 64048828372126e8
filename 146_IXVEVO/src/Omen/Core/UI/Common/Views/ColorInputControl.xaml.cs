using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
/// Interaction logic for ColorInputControl.xaml
/// </summary>
public partial class ColorInputControl : UserControl
{
    /// <summary>
    /// Shows the R, G and B text boxes of the ColorInputControlViewModel set as DataContext.
    /// </summary>
    public ColorInputControl()
    {
        InitializeComponent();
    }
}

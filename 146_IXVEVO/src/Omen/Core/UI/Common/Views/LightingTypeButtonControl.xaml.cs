using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
///     Interaction logic for LightingTypeButtonControl.xaml
/// </summary>
public partial class LightingTypeButtonControl : UserControl
{
    /// <summary>
    /// Builds the type menu label and its items list from XAML.
    /// </summary>
    public LightingTypeButtonControl()
    {
        InitializeComponent();
    }
}

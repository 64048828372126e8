using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
///     Interaction logic for KeyboardControl.xaml
/// </summary>
public partial class KeyboardControl : UserControl
{
    /// <summary>
    /// Loads an empty grid; the control carries no logic of its own.
    /// </summary>
    public KeyboardControl()
    {
        InitializeComponent();
    }
}

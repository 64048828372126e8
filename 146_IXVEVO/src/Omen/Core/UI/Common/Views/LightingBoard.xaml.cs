using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
///     Interaction logic for LightingBoardControl.xaml
/// </summary>
public partial class LightingBoardControl : UserControl
{
    /// <summary>
    /// Loads an empty grid; class name differs from its file name.
    /// </summary>
    public LightingBoardControl()
    {
        InitializeComponent();
    }
}

/*
 * Code-behind for the static mode view, which only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.MemoryLightingModule.Views;

public partial class StaticModeControl : UserControl
{
    public StaticModeControl()
    {
        InitializeComponent();
    }
}

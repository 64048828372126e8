/*
 * Code-behind for the off-mode view, which only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.MemoryLightingModule.Views;

public partial class OffModeControl : UserControl
{
    public OffModeControl()
    {
        InitializeComponent();
    }
}

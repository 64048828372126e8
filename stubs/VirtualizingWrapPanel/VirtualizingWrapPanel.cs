// Stands in for WpfToolkit.Controls.VirtualizingWrapPanel (VirtualizingWrapPanel package): items
// panel that lays its children out left to right and wraps to the next row. This replacement
// realizes every item (a WrapPanel); the enclosing ScrollViewer does the scrolling.
using System.Windows.Controls;

namespace WpfToolkit.Controls
{
    public class VirtualizingWrapPanel : WrapPanel
    {
    }
}

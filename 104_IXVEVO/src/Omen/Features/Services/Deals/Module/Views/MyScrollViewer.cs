/*
 * Leaves OnMouseWheel empty, so the mouse wheel never scrolls this viewer.
 */
using System.Windows.Controls;
using System.Windows.Input;

/// <summary>
/// 重写 ScrollViewer，使其禁用鼠标滚轮
/// </summary>

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    public class MyScrollViewer : ScrollViewer
    {
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
        }
    }
}

using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common;

/// <summary>
/// Shows a copy of the dragged element that follows the pointer over root while a drag runs.
/// </summary>
public class DragAdorner : Adorner
{
    private readonly FrameworkElement _root;
    private readonly Rect _bounds;
    private readonly VisualBrush _brush;
    private readonly Point _start;
    private Point _offset;

    public DragAdorner(UIElement adornedElement, FrameworkElement root, Point startPosition)
        : base(adornedElement)
    {
        _root = root;
        _start = startPosition;
        _bounds = new Rect(adornedElement.RenderSize);
        _brush = new VisualBrush(adornedElement);
        IsHitTestVisible = false;
        _root.PreviewDragOver += Root_PreviewDragOver;
    }

    private void Root_PreviewDragOver(object sender, DragEventArgs e)
    {
        if (Parent == null && VisualParent == null)
        {
            _root.PreviewDragOver -= Root_PreviewDragOver;
            return;
        }
        Point position = e.GetPosition(_root);
        _offset = new Point(position.X - _start.X, position.Y - _start.Y);
        InvalidateVisual();
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        drawingContext.DrawRectangle(_brush, null, new Rect(new Point(_offset.X, _offset.Y), _bounds.Size));
    }
}

/*
 * Holds one widget's size and grid placement for the host layout. The constructor takes the
 * widget's width and height as X and Y, raising anything below 1 to 1. The host later writes the
 * row, column and span properties, and those setters raise change notifications for binding.
 */
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;
public class WidgetContainerControlViewModel : BindableBase
{
    private int _columnIndex;
    private int _columnSpan;
    private int _rowIndex;
    private int _rowSpan;
    public WidgetContainerControlViewModel(IWidget widget)
    {
        Widget = widget;
        // A width of 0 or less still takes one column: width 0 gives X = 1, and width 3 gives X =
        // 3.
        X = Widget.Width < 1 ? 1 : widget.Width;
        Y = Widget.Height < 1 ? 1: widget.Height;
    }
    public int ColumnIndex
    {
        get { return _columnIndex; }
        set { SetProperty(ref _columnIndex, value); }
    }

    public int ColumnSpan
    {
        get { return _columnSpan; }
        set { SetProperty(ref _columnSpan, value); }
    }

    public string Name
    {
        get { return Widget.Name; }
    }

    public int RowIndex
    {
        get { return _rowIndex; }
        set { SetProperty(ref _rowIndex, value); }
    }

    public int RowSpan
    {
        get { return _rowSpan; }
        set { SetProperty(ref _rowSpan, value); }
    }

    public IWidget Widget { get; }
    public int X { get; set; }
    public int Y { get; set; }
}

/*
 * Code-behind for the avatar list adds mouse-wheel and one-finger touch scrolling to two scroll
 * viewers, AvatarScroll and ScrollFilter, and selects a list item when it gets focus. Each
 * scroller keeps its own last touch point, set on touch down, moved forward on each move and
 * cleared on touch up. A touch move therefore only scrolls between a down and an up. The view
 * model reference is refreshed whenever DataContext changes.
 */
using IXVEVO.Omen.Features.Services.Login.Modal.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Login.Modal.Views;

/// <summary>
/// Interaction logic for AvatarSelectView.xaml.
/// </summary>
public partial class AvatarSelectView : UserControl
{
    private AvatarSelectViewModel _vm;
    private Point? _startPoint = null;
    private Point? _startFilterPoint = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="AvatarSelectView"/> class.
    /// </summary>
    public AvatarSelectView()
    {
        InitializeComponent();

        // _vm is not yet set here, so DataContext receives null; the reference is filled in later
        // by UserControl_DataContextChanged.
        DataContext = _vm;
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The as cast leaves _vm null when the new context is some other type.
        _vm = DataContext as AvatarSelectViewModel;
    }

    private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // Delta is positive when the wheel turns away from the user, so subtracting it scrolls up;
        // one standard notch of 120 moves the offset by 120.
        AvatarScroll.ScrollToVerticalOffset(AvatarScroll.VerticalOffset - e.Delta);
    }

    private void OnListBoxGotFocus(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is ListBoxItem)
        {
            ListBoxItem item = (ListBoxItem)e.OriginalSource;
            item.IsSelected = true;
        }
    }

    private void ScrollViewer_PreviewTouchMove(object sender, TouchEventArgs e)
    {
        var newPoint = e.GetTouchPoint(null).Position;

        if (_startPoint.HasValue)
        {
            // Moving the finger up gives a positive value and scrolls down: a start Y of 300 and a
            // new Y of 280 give 20. The start point is then reset to the new position, so each
            // move adds only its own step.
            double updatedOffset = _startPoint.Value.Y - newPoint.Y;
            _startPoint = newPoint;
            AvatarScroll.ScrollToVerticalOffset(AvatarScroll.VerticalOffset + updatedOffset);
        }
    }

    private void ScrollViewer_PreviewTouchDown(object sender, TouchEventArgs e)
    {
        _startPoint = e.GetTouchPoint(null).Position;
    }

    private void ScrollViewer_PreviewTouchUp(object sender, TouchEventArgs e)
    {
        _startPoint = null;
    }
    private void ScrollFilter_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        ScrollFilter.ScrollToVerticalOffset(ScrollFilter.VerticalOffset - e.Delta);
    }

    private void ScrollFilter_PreviewTouchDown(object sender, TouchEventArgs e)
    {
        _startFilterPoint = e.GetTouchPoint(null).Position;
    }

    private void ScrollFilter_PreviewTouchMove(object sender, TouchEventArgs e)
    {
        var newPoint = e.GetTouchPoint(null).Position;

        if (_startFilterPoint.HasValue)
        {
            double updatedOffset = _startFilterPoint.Value.Y - newPoint.Y;
            _startFilterPoint = newPoint;
            ScrollFilter.ScrollToVerticalOffset(ScrollFilter.VerticalOffset + updatedOffset);
        }
    }

    private void ScrollFilter_PreviewTouchUp(object sender, TouchEventArgs e)
    {
        _startFilterPoint = null;
    }
}

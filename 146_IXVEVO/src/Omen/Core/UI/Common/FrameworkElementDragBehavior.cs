/*
 * Starts a WPF drag-and-drop from the attached element when the left button is pressed on it and
 * the mouse then moves past the system drag thresholds. Button down records the start point, while
 * button up and mouse leave clear the pressed flag. The mouse move handler checks all of this
 * before it acts. Only an element whose DataContext is an AccessoryMacroItem is dragged, and that
 * item is the drag payload. Around the blocking drag call it publishes DragState Begin and End on
 * DragEvent and shows a half-transparent DragAdorner, using a drag state that is static and shared
 * by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Events;
using static IXVEVO.Omen.Core.UI.Common.Models.DragState;

namespace IXVEVO.Omen.Core.UI.Common;

public class FrameworkElementDragBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// Attached bool property registered on this behaviour type with a default of false, read and
    /// written through the Get and Set accessors below.
    /// </summary>
    public static readonly DependencyProperty IsSentDragEventProperty =
        DependencyProperty.RegisterAttached("IsSentDragEvent", typeof(bool), typeof(FrameworkElementDragBehavior),
            new UIPropertyMetadata(false));

    /// <summary>
    /// Static, so while one drag is in Begin state no attached element can start another until it
    /// returns to End.
    /// </summary>
    private static DragState _dragState = None;
    /// <summary>
    /// True from a left press on the element until release or leaving; the mouse move handler acts
    /// only while it is set.
    /// </summary>
    private bool isMouseClicked;
    private Point _startPoint;

    public static bool GetIsSentDragEvent(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsSentDragEventProperty);
    }

    public static void SetIsSentDragEvent(DependencyObject obj, bool value)
    {
        obj.SetValue(IsSentDragEventProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
        AssociatedObject.PreviewMouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
        AssociatedObject.PreviewMouseMove += AssociatedObject_PreviewMouseMove;
        AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;
    }

    private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // A second press while still flagged keeps the first start point.
        if (isMouseClicked) return;
        _startPoint = e.GetPosition(null);
        isMouseClicked = true;
    }

    private void AssociatedObject_PreviewMouseMove(object sender, MouseEventArgs e)
    {
        if (!isMouseClicked) return;
        if (e.LeftButton != MouseButtonState.Pressed) return;

        if (_dragState == Begin) return;

        var mousePos = e.GetPosition(null);
        if (!IsMovementBigEnough(_startPoint, mousePos)) return;

        if (!(AssociatedObject.DataContext is AccessoryMacroItem dataContext))
        {
            return;
        }

        _dragState = Begin;
        DragEvent.Instance.Publish(_dragState);

        DragAdorner adorner = null;
        var window = GetAllAncestor(AssociatedObject).OfType<Window>().FirstOrDefault();
        if (window != null)
        {
            // Walks up from the window content and takes the outermost ContentControl; its Content
            // is the root the adorner is positioned against.
            var root = GetAllAncestor(window.Content as FrameworkElement).OfType<ContentControl>().Last()
                .Content as FrameworkElement;
            adorner = new DragAdorner(AssociatedObject, root, e.GetPosition(root))
            {
                Opacity = 0.5
            };
            AdornerLayer.GetAdornerLayer(AssociatedObject).Add(adorner);
        }

        // DoDragDrop blocks until the drop finishes or is cancelled, so the End publish and
        // adorner removal below run only after the drag is over.
        DragDrop.DoDragDrop(AssociatedObject, dataContext, DragDropEffects.Move);

        _dragState = End;
        DragEvent.Instance.Publish(_dragState);

        if (adorner != null)
        {
            try
            {
                AdornerLayer.GetAdornerLayer(AssociatedObject).Remove(adorner);
            }
            catch (Exception ex)
            {
                this.LogInfo("Exception dragging; " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Either axis alone is enough: if both thresholds were 4, a move from (10,10) to (12,15)
    /// passes on Y, since 5 &gt;= 4, though X moved only 2.
    /// </summary>
    public bool IsMovementBigEnough(Point initialMousePosition, Point currentPosition)
    {
        return Math.Abs(currentPosition.X - initialMousePosition.X) >=
            SystemParameters.MinimumHorizontalDragDistance ||
            Math.Abs(currentPosition.Y - initialMousePosition.Y) >=
            SystemParameters.MinimumVerticalDragDistance;
    }

    private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        isMouseClicked = false;
    }

    private void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
    {
        // Leaving the element drops the press, so moving back in with the button still held does
        // not start a drag.
        isMouseClicked = false;
    }

    /// <summary>
    /// Yields visual parents, not the element itself, and stops at the first parent that is null or
    /// not a FrameworkElement.
    /// </summary>
    public IEnumerable<FrameworkElement> GetAllAncestor(FrameworkElement element)
    {
        while ((element = VisualTreeHelper.GetParent(element) as FrameworkElement) != null) yield return element;
    }
}

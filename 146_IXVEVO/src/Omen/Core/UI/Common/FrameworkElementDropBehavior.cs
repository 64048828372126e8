/*
 * Makes the attached element a drop target that accepts one data format, taken from its
 * DataContext when that is an IDropableItem. DragEnter caches the item's SupportedDataType the
 * first time, DragOver offers a Move effect only for data in that format, and Drop hands matching
 * data to the item's Drop method. Every handler marks its event handled.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace IXVEVO.Omen.Core.UI.Common;

public class FrameworkElementDropBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// Stays null until a DragEnter sees an IDropableItem DataContext, and is not refreshed after
    /// that.
    /// </summary>
    private Type _dataType;

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.AllowDrop = true;
        AssociatedObject.DragEnter += AssociatedObject_DragEnter;
        AssociatedObject.DragOver += AssociatedObject_DragOver;
        AssociatedObject.DragLeave += AssociatedObject_DragLeave;
        AssociatedObject.Drop += AssociatedObject_Drop;
    }

    private void AssociatedObject_Drop(object sender, DragEventArgs e)
    {
        if (_dataType != null && e.Data.GetDataPresent(_dataType))
            if (AssociatedObject.DataContext is IDropableItem dropableItem)
                dropableItem.Drop(_dataType, e.Data.GetData(_dataType));
        e.Handled = true;
    }

    private void AssociatedObject_DragLeave(object sender, DragEventArgs e)
    {
        e.Handled = true;
    }

    private void AssociatedObject_DragOver(object sender, DragEventArgs e)
    {
        if (_dataType != null && e.Data.GetDataPresent(_dataType)) e.Effects = DragDropEffects.Move;
        e.Handled = true;
    }

    private void AssociatedObject_DragEnter(object sender, DragEventArgs e)
    {
        if (_dataType == null && AssociatedObject.DataContext != null)
            if (AssociatedObject.DataContext is IDropableItem dropableItem)
                _dataType = dropableItem.SupportedDataType;
        e.Handled = true;
    }
}

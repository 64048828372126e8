/*
 * Keeps the attached ScrollViewer scrolled to the bottom whenever its content height changes. On
 * attach it hooks LayoutUpdated, and each layout pass compares ExtentHeight with the last height
 * seen, scrolling only when it differs, so the user can scroll freely while the height stays the
 * same. Detaching unhooks the handler.
 */
using IXVEVO.Omen.MacrosModule.Models;
using Prism.Commands;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace IXVEVO.Omen.MacrosModule.Views
{
    public class AutoScrollBehavior : Behavior<ScrollViewer>
    {
        ScrollViewer? _scrollViewer;
        private double _height = 0;
        protected override void OnAttached()
        {
            base.OnAttached();
            _scrollViewer = AssociatedObject;
            _scrollViewer.LayoutUpdated += _scrollViewer_LayoutUpdated;
        }
        private void _scrollViewer_LayoutUpdated(object? sender, EventArgs e)
        {
            if (_scrollViewer.ExtentHeight != _height)
            {
                _scrollViewer.ScrollToVerticalOffset(_scrollViewer.ExtentHeight);
                _height = _scrollViewer.ExtentHeight;
            }
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (_scrollViewer != null)
                _scrollViewer.LayoutUpdated -= _scrollViewer_LayoutUpdated;
        }
    }
}

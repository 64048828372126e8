/*
 * An ItemsControl that scrolls through its items in a loop. Its ItemsSource is bound to its own
 * InnerItemsSoucre, which is a copy of OriginalItemsSource. The template's repeat buttons scroll
 * one line through the template's horizontal scrollbar while _currentIndex tracks the position. At
 * either end, the collection is rotated instead, so scrolling can continue without stopping. The
 * buttons are found in OnApplyTemplate and the scrollbar on Loaded. The caller must set
 * DisplayItemsCount so the right end can be detected.
 */
namespace IXVEVO.Omen.Features.Services.Deals.Module.Views;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using IXVEVO.Omen.Core.UI.Common;

/// <summary>
/// The loop items control.
/// </summary>
public class LoopItemsControl : ItemsControl
{
    /// <summary>
    /// The callback copies the items on every value change. A value that is not an
    /// IEnumerable&lt;object&gt; (null, or a collection of value types) leaves the previously
    /// copied items in place.
    /// </summary>
    public static readonly DependencyProperty OriginalItemsSourceProperty =
            DependencyProperty.Register("OriginalItemsSource", typeof(object), typeof(LoopItemsControl),
            new PropertyMetadata((s, e) =>
            {
                (s as LoopItemsControl).RefreshItemsSrouce();
            }));

    private const string PART_LineLeftButton = "PART_LineLeftButton";   // left line button in the scrollbar
    private const string PART_LineRightButton = "PART_LineRightButton";   // right line button in the scrollbar
    private const string PART_HorizontalScrollBar = "PART_HorizontalScrollBar"; // the scrollbar

    private ScrollBar _scrollBar;  // the scroll bar
    private RepeatButton _leftButton; // the left scroll button
    private RepeatButton _rightButton;    // the right scroll button

    /// <summary>
    /// Initializes a new instance of the <see cref="LoopItemsControl"/> class.
    /// </summary>
    public LoopItemsControl()
    {
        // Binding by name to this control's own collection lets every change to it flow into the
        // displayed items.
        var bindingOption = new Binding("InnerItemsSoucre")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.Self)
        };

        this.SetBinding(ItemsSourceProperty, bindingOption);
        this.Loaded += this.LoopItemsControl_Loaded;
    }

    /// <summary>
    /// Left scroll button click.
    /// </summary>
    public event RoutedEventHandler LeftScrollButtonClick;

    /// <summary>
    /// Right scroll button click.
    /// </summary>
    public event RoutedEventHandler RightScrollButtonClick;

    /// <summary>
    /// Gets or sets the number of items displayed.
    /// </summary>
    public int DisplayItemsCount { get; set; }

    public object OriginalItemsSource
    {
        get => this.GetValue(OriginalItemsSourceProperty);
        set => this.SetValue(OriginalItemsSourceProperty, value);
    }

    /// <summary>
    /// Gets the inner item source collection.
    /// </summary>
    public ObservableCollection<object> InnerItemsSoucre { get; } = new ObservableCollection<object>();

    /// <summary>
    /// The on apply template.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Missing template parts are tolerated; the matching direction then simply gets no click
        // handling.
        this._leftButton = this.GetTemplateChild(PART_LineLeftButton) as RepeatButton;
        this._rightButton = this.GetTemplateChild(PART_LineRightButton) as RepeatButton;

        if (this._leftButton != null)
        {
            this._leftButton.Click += this.LeftButton_Click;
        }

        if (this._rightButton != null)
        {
            this._rightButton.Click += this.RightButton_Click;
        }
    }

    /// <summary>
    /// Counts the line steps scrolled right from the start. It is not reset when the items are
    /// refreshed.
    /// </summary>
    private int _currentIndex = 0;

    private void LoopItemsControl_Loaded(object sender, RoutedEventArgs e)
    {
        // The scrollbar is looked up by name in the visual tree after loading, because it can sit
        // deeper than the direct template children.
        this._scrollBar = CommonUIHelpers.FindVisualChildren<ScrollBar>(this).FirstOrDefault(x => x.Name == PART_HorizontalScrollBar);
    }

    private void RightButton_Click(object sender, RoutedEventArgs e)
    {
        this.RightScrollButtonClick?.Invoke(sender, e);
        // Example: with 6 items and DisplayItemsCount 4, the first click scrolls and moves the
        // index from 0 to 1. Once the index reaches 1, each further click moves the first item to
        // the end instead of scrolling.
        if (this._currentIndex + this.DisplayItemsCount == this.InnerItemsSoucre.Count - 1)
        {
            var firstItemIndex = 0;
            var firstItem = this.InnerItemsSoucre[firstItemIndex];
            this.InnerItemsSoucre.RemoveAt(firstItemIndex);
            this.InnerItemsSoucre.Add(firstItem);
        }
        else
        {
            // Executing LineRightCommand with the scrollbar as target scrolls it by one line.
            ScrollBar.LineRightCommand.Execute(null, this._scrollBar);
            this._currentIndex++;
        }
    }

    private void LeftButton_Click(object sender, RoutedEventArgs e)
    {
        this.LeftScrollButtonClick?.Invoke(sender, e);
        // At the leftmost position, the last item is moved to the front instead of scrolling, so
        // the index stays 0.
        if (this._currentIndex == 0)
        {
            var lastItemIndex = this.InnerItemsSoucre.Count - 1;
            var lastItem = this.InnerItemsSoucre[lastItemIndex];
            this.InnerItemsSoucre.RemoveAt(lastItemIndex);
            this.InnerItemsSoucre.Insert(0, lastItem);
        }
        else
        {
            ScrollBar.LineLeftCommand.Execute(null, this._scrollBar);
            this._currentIndex--;
        }
    }

    /// <summary>
    /// The property callback fires only when OriginalItemsSource is replaced, so call this to
    /// resync after the source collection changed in place.
    /// </summary>
    public void RefreshItemsSrouce()
    {
        if (this.OriginalItemsSource is IEnumerable<object> items)
        {
            this.RefreshInnerItemsSource(items);
        }
    }

    private void RefreshInnerItemsSource(IEnumerable<object> items)
    {
        // Clear is followed by one Add per item, so the view receives a reset and then each item
        // in turn.
        this.InnerItemsSoucre.Clear();
        foreach (var pair in items)
        {
            this.InnerItemsSoucre.Add(pair);
        }
    }
}

/*
 * A TickBar that draws its own labels and dot markers, chosen by TickBarCategory. TickNumber
 * yields "OFF" followed by 1 to n. TickSize yields "Low", blanks with "Medium" in the middle, then
 * "High". Before drawing, each render raises the bubbling DrawingText event with the index and
 * text lists, and the drawing loops use whatever TextList the handlers leave behind. Ticks are
 * spaced evenly, starting at x = 20 over the width minus 44 when horizontal, or at y = 15 over the
 * height minus 30 when vertical. Other categories add nothing before the base TickBar render.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using OmenDoubleBox = IXVEVO.Omen.Xaml.Boxes.DoubleBox;
using OmenOrientationBox = IXVEVO.Omen.Xaml.Boxes.OrientationBox;

namespace IXVEVO.Omen.Xaml.Controls.Sliders;

public class OmenTickBar : TickBar
{
    public static readonly DependencyProperty OrientationProperty;
    public static readonly DependencyProperty TickBarCategoryProperty;
    public static readonly DependencyProperty TickBackgroundProperty;
    public static readonly DependencyProperty TickForegroundProperty;
    public static readonly DependencyProperty TickFontSizeProperty;

    /// <summary>
    /// Registered in the static constructor and raised during every render of the two drawing
    /// categories.
    /// </summary>
    public static readonly RoutedEvent DrawingTextEvent;

    public event DrawingTextEventHandler DrawingText
    {
        add => AddHandler(DrawingTextEvent, value);
        remove => RemoveHandler(DrawingTextEvent, value);
    }

    public Orientation Orientation
    {
        get => (Orientation)GetValue(OrientationProperty);
        set => SetValue(OrientationProperty, OmenOrientationBox.FromValue(value));
    }

    public TickBarCategory TickBarCategory
    {
        get => (TickBarCategory)GetValue(TickBarCategoryProperty);
        set => SetValue(TickBarCategoryProperty, value);
    }

    public Brush TickBackground
    {
        get => (Brush)GetValue(TickBackgroundProperty);
        set => SetValue(TickBackgroundProperty, value);
    }

    public Brush TickForeground
    {
        get => (Brush)GetValue(TickForegroundProperty);
        set => SetValue(TickForegroundProperty, value);
    }

    public double TickFontSize
    {
        get => (double)GetValue(TickFontSizeProperty);
        set => SetValue(TickFontSizeProperty, OmenDoubleBox.FromValue(value));
    }

    protected override void OnRender(DrawingContext dc)
    {
        switch(TickBarCategory)
        {
            case TickBarCategory.TickNumber:
                {
                    // PixelsPerDip from the current DPI keeps the formatted text sharp and
                    // correctly sized on scaled displays.
                    var dpiScale = VisualTreeHelper.GetDpi(this);
                    var drawingSize = new Size(this.ActualWidth, this.ActualHeight);

                    // Counts the whole intervals in the range; a tick past the maximum, beyond a
                    // small rounding tolerance, is dropped. For example, range 10 with
                    // frequency 2 gives 10 / 2 + 1 - 1 = 5, so indexes 0..5 are drawn.
                    var tickNumber = (int)((Maximum - Minimum) / TickFrequency) + 1;
                    if (tickNumber * TickFrequency > Maximum - Minimum + TickFrequency * 1e-9)
                    {
                        tickNumber -= 1;
                    }

                    var textList = new List<string>();

                    DrawingTextEventArgs args = new(DrawingTextEvent, this);
                    // Index 0 always gets "OFF", so the lists hold tickNumber + 1 entries.
                    args.IndexList.Add(0);
                    textList.Add("OFF");
                    for(var x = 1; x <= tickNumber; x++)
                    {
                        args.IndexList.Add(x);
                        textList.Add(x.ToString());
                    }
                    args.TextList = textList.ToArray();

                    // Handlers run synchronously here; a handler may replace args.TextList before
                    // the loops below read it.
                    this.RaiseEvent(args);

                    if(Orientation == Orientation.Horizontal)
                    {
                        var offsetX = 0d;

                        // Spacing per tick in pixels. For width 244, frequency 2 and range 10:
                        // (244 − 44) × 2 / 10 = 40, so ticks sit at 20, 60, … 220. The loop count
                        // follows TextList.Length, not tickNumber.
                        var offset = (double)(drawingSize.Width - 44) * TickFrequency / (Maximum - Minimum);

                        for(var x = 0; x < args.TextList.Length; x++)
                        {
                            var text = args.TextList[x];

                            var typeface = new Typeface("Verdana");
                            var formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, TickFontSize, TickForeground, dpiScale.PixelsPerDip);

                            // The first label is shifted 5 px left so it starts near its tick; all
                            // later labels are centred on their tick.
                            if (x == 0)
                            {
                                offsetX = -5;
                            } else
                            {
                                offsetX = -(formattedText.Width / 2);
                            }

                            // Labels are drawn 5 px down, and each dot is drawn 8 px above the
                            // bar's top edge with radius 4 and a 4-wide pen.
                            dc.DrawText(formattedText, new Point((offset * x) + 20 + offsetX, 5));

                            dc.DrawEllipse(TickBackground, new Pen(TickBackground, 4), new Point((offset * x) + 20, -8), 4, 4);
                        }

                    } else
                    {
                        // Vertical spacing uses the height minus 30, starting at y = 15. For
                        // height 230, frequency 1 and range 5 that gives 40 px per tick.
                        var offset = (double)(drawingSize.Height - 30) * TickFrequency / (Maximum - Minimum);

                        for(var x = 0; x < args.TextList.Length; x++)
                        {
                            var text = args.TextList[x];

                            var typeface = new Typeface("Verdana");
                            var formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, TickFontSize, TickForeground, dpiScale.PixelsPerDip);

                            // Subtracting half the text height centres each label vertically on
                            // its tick.
                            dc.DrawText(formattedText, new Point(5, (offset * x) + 15 - (formattedText.Height / 2)));

                            dc.DrawEllipse(TickBackground, new Pen(TickBackground, 4), new Point(-8, (offset * x) + 15), 4, 4);
                        }

                    }
                    break;
                }
            case TickBarCategory.TickSize:
                {
                    var dpiScale = VisualTreeHelper.GetDpi(this);
                    var drawingSize = new Size(this.ActualWidth, this.ActualHeight);

                    // The same count rule as in the TickNumber branch.
                    var tickNumber = (int)((Maximum - Minimum) / TickFrequency) + 1;
                    if (tickNumber * TickFrequency > Maximum - Minimum + TickFrequency * 1e-9)
                    {
                        tickNumber -= 1;
                    }

                    var textList = new List<string>();

                    var args = new DrawingTextEventArgs(DrawingTextEvent, this);
                    args.IndexList.Add(0);
                    textList.Add("Low");
                    // The loop stops before tickNumber so that the last index gets "High" below.
                    // Middle labels are blank except where x equals tickNumber / 2 in integer
                    // division. For tickNumber 4 the labels run Low, "", Medium, "", High; for 2
                    // they run Low, Medium, High.
                    for(var x = 1; x < tickNumber; x++)
                    {
                        args.IndexList.Add(x);

                        if (x == tickNumber / 2)
                        {
                            textList.Add("Medium");
                        } else
                        {
                            textList.Add(string.Empty);
                        }
                    }
                    args.IndexList.Add(tickNumber);
                    textList.Add("High");
                    args.TextList = textList.ToArray();

                    RaiseEvent(args);

                    if(Orientation == Orientation.Horizontal)
                    {
                        var offsetX = 0d;

                        var offset = (double)(drawingSize.Width - 44) * TickFrequency / (Maximum - Minimum);

                        for(var x = 0; x < args.TextList.Length; x++)
                        {
                            var text = args.TextList[x];

                            var typeface = new Typeface("Verdana");
                            var formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, TickFontSize, TickForeground, dpiScale.PixelsPerDip);

                            if (x == 0)
                            {
                                offsetX = -5;
                            } else if (x == tickNumber)
                            {
                                // The last label is right-aligned so that its end sits 5 px past
                                // its tick, mirroring the first label's 5 px shift.
                                offsetX = -formattedText.Width + 5;
                            } else
                            {
                                offsetX = -(formattedText.Width / 2);
                            }

                            // Labels here sit 10 px down, lower than the 5 px used by the
                            // TickNumber layout.
                            dc.DrawText(formattedText, new Point((offset * x) + 20 + offsetX, 10));

                            dc.DrawEllipse(TickBackground, new Pen(TickBackground, 4), new Point((offset * x) + 20, -8), 4, 4);
                        }

                    } else
                    {
                        var offset = (double)(drawingSize.Height - 30) * TickFrequency / (Maximum - Minimum);

                        for(var x = 0; x < args.TextList.Length; x++)
                        {
                            var text = args.TextList[x];

                            var typeface = new Typeface("Verdana");
                            var formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, TickFontSize, TickForeground, dpiScale.PixelsPerDip);

                            dc.DrawText(formattedText, new Point(5, (offset * x) + 15 - (formattedText.Height / 2)));

                            dc.DrawEllipse(TickBackground, new Pen(TickBackground, 4), new Point(-8, (offset * x) + 15), 4, 4);
                        }

                    }
                    break;
                }
         }

        // The base TickBar render runs after the custom drawing, in the same drawing context.
        base.OnRender(dc);
    }

    static OmenTickBar()
    {
        OrientationProperty = DependencyProperty.Register(
            nameof(Orientation),
            typeof(Orientation),
            typeof(OmenTickBar),
            new PropertyMetadata(Orientation.Horizontal));

        TickBarCategoryProperty = DependencyProperty.Register(
            nameof(TickBarCategory),
            typeof(TickBarCategory),
            typeof(OmenTickBar),
            new PropertyMetadata(TickBarCategory.None));

        TickBackgroundProperty = DependencyProperty.Register(
            nameof(TickBackground),
            typeof(Brush),
            typeof(OmenTickBar),
            new PropertyMetadata(System.Windows.Media.Brushes.Gray));

        TickForegroundProperty = DependencyProperty.Register(
            nameof(TickForeground),
            typeof(Brush),
            typeof(OmenTickBar),
            new PropertyMetadata(System.Windows.Media.Brushes.White));

        TickFontSizeProperty = DependencyProperty.Register(
            nameof(TickFontSize),
            typeof(double),
            typeof(OmenTickBar),
            new PropertyMetadata(OmenDoubleBox.FromValue(12)));

        // Bubbling routing lets an ancestor such as OmenSlider, which registers a handler for this
        // event, receive it from the tick bar.
        DrawingTextEvent = EventManager.RegisterRoutedEvent(nameof(DrawingText), RoutingStrategy.Bubble, typeof(DrawingTextEventHandler), typeof(OmenTickBar));
    }
}

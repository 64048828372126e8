/*
 * Extends the WPF Slider with label, corner-radius, tick-bar-category, style, thumb and tooltip
 * dependency properties. ShowLabel has a private setter and follows Label through its change
 * callback. The template's "Thumb" part is cached when the template is applied. On value changes
 * the tooltip popup inside that thumb's template is looked up and nudged so it moves with the
 * thumb. The corner radius is reset to half the cross-axis size on each render-size change.
 * DrawingText events bubbling up from an OmenTickBar are re-raised as this control's own CLR
 * event.
 */
using System.Windows;
using OmenBooleanBox = IXVEVO.Omen.Xaml.Boxes.BooleanBox;

namespace IXVEVO.Omen.Xaml.Controls.Sliders;

public class OmenSlider : System.Windows.Controls.Slider
{
    /// <summary>
    /// These fields are assigned in the static constructor, which runs before any instance uses
    /// them.
    /// </summary>
    public static readonly DependencyProperty LabelProperty;
    public static readonly DependencyProperty ShowLabelProperty;
    public static readonly DependencyProperty CornerRadiusProperty;
    public static readonly DependencyProperty TickBarCategoryProperty;
    public static readonly DependencyProperty StyleOptionProperty;

    // 添加ShowThumb依赖对象
    public static readonly DependencyProperty ShowThumbProperty;

    /// <summary>
    /// Stays null when the template has no element named "Thumb" of type Thumb; OnValueChanged then
    /// returns early.
    /// </summary>
    private System.Windows.Controls.Primitives.Thumb? _sliderThumb;

    // 添加ShowTooltip依赖对象
    public static readonly DependencyProperty ShowTooltipProperty;

    /// <summary>
    /// Resolved on the first value change after the thumb is found; the ??= retries the lookup on
    /// every change while it is still null.
    /// </summary>
    private System.Windows.Controls.Primitives.Popup? _tooltipPopup;

    static OmenSlider()
    {
        LabelProperty = DependencyProperty.Register(
            nameof(Label),
            typeof(string),
            typeof(OmenSlider),
            new PropertyMetadata(string.Empty, OnLabelChanged));

        ShowLabelProperty = DependencyProperty.Register(
            nameof(ShowLabel),
            typeof(bool),
            typeof(OmenSlider),
            new PropertyMetadata(false));

        CornerRadiusProperty = DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(OmenSlider),
            new PropertyMetadata(new CornerRadius(0d)));

        TickBarCategoryProperty = DependencyProperty.Register(
            nameof(TickBarCategory),
            typeof(TickBarCategory),
            typeof(OmenSlider),
            new PropertyMetadata(TickBarCategory.None));

        StyleOptionProperty = DependencyProperty.Register(
            nameof(StyleOption),
            typeof(StyleOption),
            typeof(OmenSlider),
            new PropertyMetadata(StyleOption.None));

        ShowThumbProperty = DependencyProperty.Register(nameof(ShowThumb), typeof(bool), typeof(OmenSlider),
            new(OmenBooleanBox.True));

        ShowTooltipProperty = DependencyProperty.Register(nameof(ShowTooltip), typeof(bool), typeof(OmenSlider),
            new(OmenBooleanBox.False));

        // Points the default style key at this type, so the style keyed by OmenSlider is applied
        // instead of the base Slider style.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(OmenSlider),
            new FrameworkPropertyMetadata(typeof(OmenSlider)));
    }

    public OmenSlider() : base()
    {
        // Passing true makes the handler run even when a handler nearer the tick bar has already
        // marked the event handled.
        AddHandler(OmenTickBar.DrawingTextEvent, new DrawingTextEventHandler(OmenSlider_DrawingText), true);
    }

    /// <summary>
    /// Raised with the tick bar as sender and the tick bar's own args object. Replacing
    /// args.TextList in a handler changes the labels the tick bar then draws.
    /// </summary>
    public event DrawingTextEventHandler DrawingText;

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public bool ShowLabel
    {
        get => (bool)GetValue(ShowLabelProperty);
        // Only OnLabelChanged writes this, so it mirrors whether Label has visible text.
        private set => SetValue(ShowLabelProperty, OmenBooleanBox.FromValue(value));
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public TickBarCategory TickBarCategory
    {
        get => (TickBarCategory)GetValue(TickBarCategoryProperty);
        set => SetValue(TickBarCategoryProperty, value);
    }

    public bool ShowThumb
    {
        get => (bool)GetValue(ShowThumbProperty);
        set => SetValue(ShowThumbProperty, OmenBooleanBox.FromValue(value));
    }

    public bool ShowTooltip
    {
        get => (bool)GetValue(ShowTooltipProperty);
        set => SetValue(ShowTooltipProperty, OmenBooleanBox.FromValue(value));
    }

    public StyleOption StyleOption
    {
        get => (StyleOption)GetValue(StyleOptionProperty);
        set => SetValue(StyleOptionProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        _sliderThumb = Template.FindName("Thumb", this) as System.Windows.Controls.Primitives.Thumb;
    }

    protected override void OnValueChanged(double oldValue, double newValue)
    {
        base.OnValueChanged(oldValue, newValue);
        if (_sliderThumb is null)
        {
            return;
        }

        // The popup lives inside the thumb's template, so it is looked up with the thumb as the
        // name scope, not this slider.
        _tooltipPopup ??= _sliderThumb.Template.FindName("Tooltip_Popup", _sliderThumb) as System.Windows.Controls.Primitives.Popup;
        if (_tooltipPopup != null)
        {
            // Raising and then lowering the offset changes HorizontalOffset twice, which makes the
            // popup reposition next to the moved thumb. The net offset stays where it was, apart
            // from floating-point rounding.
            _tooltipPopup.HorizontalOffset += 0.001;
            _tooltipPopup.HorizontalOffset -= 0.001;
        }
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        if (Orientation == System.Windows.Controls.Orientation.Horizontal)
        {
            // Half the height gives fully rounded ends; a 20-pixel-high horizontal slider gets
            // radius 10. SetCurrentValue changes the value without replacing any binding on
            // CornerRadius.
            var v = sizeInfo.NewSize.Height / 2;
            this.SetCurrentValue(CornerRadiusProperty, new CornerRadius(v));
        } else
        {
            var v = sizeInfo.NewSize.Width / 2;
            this.SetCurrentValue(CornerRadiusProperty, new CornerRadius(v));
        }
        base.OnRenderSizeChanged(sizeInfo);
    }

    private static void OnLabelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        var option = (OmenSlider)obj;
        // Whitespace-only labels count as empty, so "  " hides the label.
        option.ShowLabel = !string.IsNullOrWhiteSpace(option.Label);
    }

    private void OmenSlider_DrawingText(object sender, DrawingTextEventArgs args)
    {
        DrawingText?.Invoke(sender, args);
    }
}

/*
 * Adds horizontal and vertical item-alignment dependency properties to this WrapPanel subclass.
 * Both default to Stretch. Values are stored as the shared boxed objects from the Boxes helpers,
 * and the getters unbox them back through FromObject. Both are flagged AffectsMeasure, so setting
 * either one invalidates measure and starts a new layout pass.
 */
using System.Windows;
using OmenHorizontalAlignmentBox = IXVEVO.Omen.Xaml.Boxes.HorizontalAlignmentBox;
using OmenVerticalAlignmentBox = IXVEVO.Omen.Xaml.Boxes.VerticalAlignmentBox;

namespace IXVEVO.Omen.Xaml.Controls.Panels;

public class UniformPanel : WrapPanel
{
    /// <summary>
    /// The default comes from the helper's boxed Stretch value, so instances that never set the
    /// property share one boxed object.
    /// </summary>
    public static readonly DependencyProperty HorizontalItemAlignmentProperty = DependencyProperty.Register(
        nameof(HorizontalItemAlignment),
        typeof(HorizontalAlignment),
        typeof(UniformPanel),
        new FrameworkPropertyMetadata(OmenHorizontalAlignmentBox.Stretch, FrameworkPropertyMetadataOptions.AffectsMeasure));

    public static readonly DependencyProperty VerticalItemAlignmentProperty = DependencyProperty.Register(
        nameof(VerticalItemAlignment),
        typeof(VerticalAlignment),
        typeof(UniformPanel),
        new FrameworkPropertyMetadata(OmenVerticalAlignmentBox.Stretch, FrameworkPropertyMetadataOptions.AffectsMeasure));

    public HorizontalAlignment HorizontalItemAlignment
    {
        // FromValue on set and FromObject on get keep the stored value as a reused box instead of
        // a fresh boxed enum each time.
        get => OmenHorizontalAlignmentBox.FromObject(GetValue(HorizontalItemAlignmentProperty));
        set => SetValue(HorizontalItemAlignmentProperty, OmenHorizontalAlignmentBox.FromValue(value));
    }

    public VerticalAlignment VerticalItemAlignment
    {
        get => OmenVerticalAlignmentBox.FromObject(GetValue(VerticalItemAlignmentProperty));
        set => SetValue(VerticalItemAlignmentProperty, OmenVerticalAlignmentBox.FromValue(value));
    }
}

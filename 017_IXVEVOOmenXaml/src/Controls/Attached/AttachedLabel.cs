/*
 * Declares attached properties that describe a label for another element: its text, placement,
 * width, margin, foreground and alignment. Foreground and both alignments inherit, so setting them
 * on a container reaches descendants without a local value. The enum properties are read and
 * written through the matching Box classes, so their stored values are shared cached instances.
 */
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Xaml.Boxes;

namespace IXVEVO.Omen.Xaml.Controls.Attached
{
    public static class AttachedLabel
    {
        /// <summary>
        /// Foreground defaults to null and inherits, so a brush set on an ancestor applies to every
        /// descendant that has no local value.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.RegisterAttached("Foreground", typeof(Brush), typeof(AttachedLabel), new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The default is the shared Left box; it must be a HorizontalAlignment, since WPF rejects
        /// a default whose type differs from the property type.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.RegisterAttached(nameof(HorizontalAlignment), typeof(HorizontalAlignment), typeof(AttachedLabel), new FrameworkPropertyMetadata(HorizontalAlignmentBox.Left, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty MarginProperty = DependencyProperty.RegisterAttached("Margin", typeof(Thickness), typeof(AttachedLabel), new PropertyMetadata(default(Thickness)));

        /// <summary>
        /// Placement does not inherit, so it applies only to the element it is set on, and defaults
        /// to Top.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.RegisterAttached("Placement", typeof(AttachedLabelPlacement), typeof(AttachedLabel), new PropertyMetadata(AttachedLabelPlacementBox.Top));

        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(AttachedLabel), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.RegisterAttached(nameof(VerticalAlignment), typeof(VerticalAlignment), typeof(AttachedLabel), new FrameworkPropertyMetadata(VerticalAlignmentBox.Top, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The default must be a boxed double; DoubleBox.Zero is 0d, whereas a boxed int 0 would be
        /// rejected at registration.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached("Width", typeof(double), typeof(AttachedLabel), new PropertyMetadata(DoubleBox.Zero));

        public static Brush GetForeground(DependencyObject dependencyObject)
        {
            return (Brush)dependencyObject.GetValue(ForegroundProperty);
        }

        public static HorizontalAlignment GetHorizontalAlignment(DependencyObject dependencyObject)
        {
            // The getter unboxes through HorizontalAlignmentBox, which checks the shared boxes by
            // reference and casts anything else.
            return HorizontalAlignmentBox.FromObject(dependencyObject.GetValue(HorizontalAlignmentProperty));
        }

        public static Thickness GetMargin(DependencyObject dependencyObject)
        {
            return (Thickness)dependencyObject.GetValue(MarginProperty);
        }

        public static AttachedLabelPlacement GetPlacement(DependencyObject dependencyObject)
        {
            return AttachedLabelPlacementBox.FromObject(dependencyObject.GetValue(PlacementProperty));
        }

        public static string GetText(DependencyObject dependencyObject)
        {
            // The registered default is an empty string, so null comes back only when null was set
            // explicitly.
            return (string)dependencyObject.GetValue(TextProperty);
        }

        public static VerticalAlignment GetVerticalAlignment(DependencyObject dependencyObject)
        {
            return VerticalAlignmentBox.FromObject(dependencyObject.GetValue(VerticalAlignmentProperty));
        }

        public static double GetWidth(DependencyObject dependencyObject)
        {
            return (double)dependencyObject.GetValue(WidthProperty);
        }

        public static void SetForeground(DependencyObject dependencyObject, Brush value)
        {
            dependencyObject.SetValue(ForegroundProperty, value);
        }

        public static void SetHorizontalAlignment(DependencyObject dependencyObject, HorizontalAlignment value)
        {
            // The setter stores the shared box from FromValue, so repeated sets reuse one
            // instance, and unnamed alignments are stored as Left.
            dependencyObject.SetValue(HorizontalAlignmentProperty, HorizontalAlignmentBox.FromValue(in value));
        }

        public static void SetMargin(DependencyObject dependencyObject, Thickness value)
        {
            dependencyObject.SetValue(MarginProperty, value);
        }

        public static void SetPlacement(DependencyObject dependencyObject, AttachedLabelPlacement value)
        {
            dependencyObject.SetValue(PlacementProperty, AttachedLabelPlacementBox.FromValue(in value));
        }

        public static void SetText(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(TextProperty, value);
        }

        public static void SetVerticalAlignment(DependencyObject dependencyObject, VerticalAlignment value)
        {
            dependencyObject.SetValue(VerticalAlignmentProperty, VerticalAlignmentBox.FromValue(in value));
        }

        public static void SetWidth(DependencyObject dependencyObject, double value)
        {
            // Width is boxed directly rather than through DoubleBox, so setting 0 stores a new box
            // instead of DoubleBox.Zero.
            dependencyObject.SetValue(WidthProperty, value);
        }
    }
}

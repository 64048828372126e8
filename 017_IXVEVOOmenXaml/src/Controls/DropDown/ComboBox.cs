using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Xaml.Boxes;
using IXVEVO.Omen.Xaml.Controls.Attached;

namespace IXVEVO.Omen.Xaml.Controls.DropDown
{
    /// <summary>
    /// Adds a label, its width and its placement relative to the selected value.
    /// </summary>
    public class ComboBox : System.Windows.Controls.ComboBox
    {
        /// <summary>
        /// Using a DependencyProperty as the backing store for Label.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty LabelProperty;

        /// <summary>
        /// Using a DependencyProperty as the backing store for LabelWidth.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty LabelWidthProperty;

        /// <summary>
        /// Using a DependencyProperty as the backing store for Placement.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty PlacementProperty;

        /// <summary>
        /// Using a dependency property as the backing store for IsMultiple.
        /// </summary>
        public static readonly DependencyProperty IsMultipleProperty;

        static ComboBox()
        {
            LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(ComboBox), new PropertyMetadata(null));
            // LabelWidth defaults to 0, Label to null and Placement to Left.
            LabelWidthProperty = DependencyProperty.Register("LabelWidth", typeof(double), typeof(ComboBox), new PropertyMetadata(DoubleBox.Zero));
            PlacementProperty = DependencyProperty.Register("Placement", typeof(AttachedLabelPlacement), typeof(ComboBox), new PropertyMetadata(AttachedLabelPlacementBox.Left));
            // Registered as attached, so it can also be set on other elements through SetValue;
            // there are no static Get/Set accessors for XAML attached syntax.
            IsMultipleProperty = DependencyProperty.RegisterAttached("IsMultiple", typeof(bool), typeof(ComboBox), new PropertyMetadata(BooleanBox.False));
            // Makes WPF look up a style keyed by this type rather than the base ComboBox's;
            // without one in the theme resources the control has no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ComboBox), new FrameworkPropertyMetadata(typeof(ComboBox)));
        }

        /// <summary>Gets or sets the label</summary>
        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        /// <summary>Gets or sets the label width</summary>
        public double LabelWidth
        {
            get => DoubleBox.FromObject(GetValue(LabelWidthProperty));
            set => SetValue(LabelWidthProperty, DoubleBox.FromValue(in value));
        }

        /// <summary>Gets or sets the location of the label from the value.</summary>
        public AttachedLabelPlacement Placement
        {
            get => AttachedLabelPlacementBox.FromObject(GetValue(PlacementProperty));
            set => SetValue(PlacementProperty, AttachedLabelPlacementBox.FromValue(in value));
        }

        /// <summary>Gets or sets if the control is in Multiple selection mode</summary>
        public bool IsMultiple
        {
            get => BooleanBox.FromObject(GetValue(IsMultipleProperty));
            set => SetValue(IsMultipleProperty, BooleanBox.FromValue(in value));
        }
    }

    /// <summary>
    /// The ComboBox above does not override container generation, so items from ItemsSource get the
    /// base ComboBoxItem and Icon applies only to items created as this type.
    /// </summary>
    public class ComboBoxItem : System.Windows.Controls.ComboBoxItem
    {
        /// <summary>
        /// Using a DependencyProperty as the backing store for Icon.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty IconProperty;

        static ComboBoxItem()
        {
            IconProperty = DependencyProperty.Register("Icon", typeof(Geometry), typeof(ComboBoxItem), new PropertyMetadata((object)null));
            // As with ComboBox, this needs a style keyed by this type to get a template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ComboBoxItem), new FrameworkPropertyMetadata(typeof(ComboBoxItem)));
        }

        public Geometry Icon
        {
            get => (Geometry)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }
    }
}

/*
 * Adds three attached properties that any DependencyObject can carry to describe an expander
 * header icon: one geometry for the collapsed state, one for the expanded state, and where the
 * icon sits. Each property has a static Get/Set pair, which is the form XAML uses for attached
 * properties. No change callbacks are registered, so these properties only hold values for
 * whatever reads them.
 */
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Xaml.Boxes;

namespace IXVEVO.Omen.Xaml.Controls.Expanders
{
    public static class ExpanderExtensions
    {
        /// <summary>
        /// Both icon properties default to null, so a header has no icon until one is set.
        /// </summary>
        public static readonly DependencyProperty HeaderCollapseIconProperty = DependencyProperty.RegisterAttached("HeaderCollapseIcon", typeof(Geometry), typeof(ExpanderExtensions), new PropertyMetadata(null));
        public static readonly DependencyProperty HeaderExpandIconProperty = DependencyProperty.RegisterAttached("HeaderExpandIcon", typeof(Geometry), typeof(ExpanderExtensions), new PropertyMetadata(null));
        /// <summary>
        /// When nothing is set, placement reads back as Before.
        /// </summary>
        public static readonly DependencyProperty HeaderIconPlacementProperty = DependencyProperty.RegisterAttached("HeaderIconPlacement", typeof(ExpanderHeaderIconPlacement), typeof(ExpanderExtensions), new PropertyMetadata(ExpanderHeaderIconPlacementBox.Before));

        public static Geometry GetHeaderCollapseIcon(DependencyObject dependencyObject)
        {
            return (Geometry)dependencyObject.GetValue(HeaderCollapseIconProperty);
        }

        public static Geometry GetHeaderExpandIcon(DependencyObject dependencyObject)
        {
            return (Geometry)dependencyObject.GetValue(HeaderExpandIconProperty);
        }

        public static ExpanderHeaderIconPlacement GetHeaderIconPlacement(DependencyObject dependencyObject)
        {
            // The stored object is turned back into the enum through the box helper, the same
            // helper the setter uses to store it.
            return ExpanderHeaderIconPlacementBox.FromObject(dependencyObject.GetValue(HeaderIconPlacementProperty));
        }

        public static void SetHeaderCollapseIcon(DependencyObject dependencyObject, Geometry value)
        {
            dependencyObject.SetValue(HeaderCollapseIconProperty, value);
        }

        public static void SetHeaderExpandIcon(DependencyObject dependencyObject, Geometry value)
        {
            dependencyObject.SetValue(HeaderExpandIconProperty, value);
        }

        public static void SetHeaderIconPlacement(DependencyObject dependencyObject, ExpanderHeaderIconPlacement value)
        {
            // The enum is converted through the box helper before storing, which matches how the
            // getter reads it back.
            dependencyObject.SetValue(HeaderIconPlacementProperty, ExpanderHeaderIconPlacementBox.FromValue(in value));
        }
    }
}

/*
 * Behavior that shows placeholder text over a ComboBox as an adorner while nothing is chosen. The
 * adorner is built once, on attach, from Text and LabelStyle. It is added to the box's adorner
 * layer on load and on losing focus when the box's text is empty. It is removed on focus or on a
 * selection change when an item is selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Xaml.Behaviors;

namespace OmenFeedback.Utilities
{
    public class WatermarkComboBox : Behavior<ComboBox>
    {
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Style LabelStyle
        {
            get => (Style)GetValue(LabelStyleProperty);
            set => SetValue(LabelStyleProperty, value);
        }

        private AdornerTextBlock adorner;

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(WatermarkComboBox),
                new PropertyMetadata("Watermark"));

        public static readonly DependencyProperty LabelStyleProperty =
            DependencyProperty.RegisterAttached("LabelStyle", typeof(Style), typeof(WatermarkComboBox));

        protected override void OnAttached()
        {
            // Text and LabelStyle are read only here, so changing them after attach does not
            // update the label.
            adorner = new AdornerTextBlock(AssociatedObject, Text, LabelStyle);
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.SelectionChanged += OnSelectionChanged;
            AssociatedObject.GotFocus += OnFocus;
            AssociatedObject.LostFocus += OnLostFocus;
        }

        //https://stackoverflow.com/questions/1040854/how-to-hide-the-comboboxs-adorner

        // this ensures the watermark never shows if the ComboBox has a selected item.
        private void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.SelectedItem != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                // The null-conditional call covers a ComboBox that has no adorner layer above it.
                layer?.Remove(adorner);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The placeholder is not added while the box has focus.
            if (!AssociatedObject.IsFocused && string.IsNullOrEmpty(AssociatedObject.Text))
            {
                try
                {
                    // Exceptions are swallowed, so a box without an adorner layer, where
                    // GetAdornerLayer returns null, shows no placeholder.
                    AdornerLayer.GetAdornerLayer(AssociatedObject).Add(adorner);
                }
                catch { }
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Adding depends on the box's Text being empty, while removing depends on
            // SelectedItem.
            if (string.IsNullOrEmpty(AssociatedObject.Text))
            {
                try
                {
                    AdornerLayer.GetAdornerLayer(AssociatedObject).Add(adorner);
                }
                catch { }
            }
        }

        private void OnFocus(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.SelectedItem != null)
            {
                AdornerLayer.GetAdornerLayer(AssociatedObject).Remove(adorner);
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}

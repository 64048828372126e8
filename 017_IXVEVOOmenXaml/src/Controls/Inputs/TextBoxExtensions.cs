/*
 * Gives any DependencyObject an attached placeholder text and placeholder brush, plus a read-only
 * HasPlaceholderText flag. The flag is derived from the text: whenever PlaceholderText changes,
 * its callback sets the flag to true for a non-empty string and false otherwise. Only this class
 * holds the key that can write the flag, so other code can read it or bind to it but cannot set
 * it.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using IXVEVO.Omen.Xaml.Boxes;

namespace IXVEVO.Omen.Xaml.Controls.Inputs
{
    public static class TextBoxExtensions
    {
        public static readonly DependencyProperty HasPlaceholderTextProperty;
        public static readonly DependencyProperty PlaceholderForegroundProperty;
        public static readonly DependencyProperty PlaceholderTextProperty;
        /// <summary>
        /// The key stays private because a read-only attached property can only be written through
        /// its key.
        /// </summary>
        private static readonly DependencyPropertyKey HasPlaceholderTextPropertyKey;

        static TextBoxExtensions()
        {
            PlaceholderForegroundProperty = DependencyProperty.RegisterAttached("PlaceholderForeground", typeof(Brush), typeof(TextBoxExtensions), new FrameworkPropertyMetadata(null));
            // The default is an empty string, and no change callback runs for a default, so
            // HasPlaceholderText starts at its own default of false, which stays consistent.
            PlaceholderTextProperty = DependencyProperty.RegisterAttached("PlaceholderText", typeof(string), typeof(TextBoxExtensions), new PropertyMetadata(string.Empty, OnPlaceholderTextChanged));
            HasPlaceholderTextPropertyKey = DependencyProperty.RegisterAttachedReadOnly("HasPlaceholderText", typeof(bool), typeof(TextBoxExtensions), new PropertyMetadata(BooleanBox.False));
            // The public property is taken from the key so callers can read and bind to the flag.
            HasPlaceholderTextProperty = HasPlaceholderTextPropertyKey.DependencyProperty;
        }

        public static Brush GetPlaceholderForeground(DependencyObject dependencyObject)
        {
            return (Brush)dependencyObject.GetValue(PlaceholderForegroundProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
        public static bool GetHasPlaceholderText(DependencyObject dependencyObject)
        {
            return BooleanBox.FromObject(dependencyObject.GetValue(HasPlaceholderTextProperty));
        }

        [AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
        public static string GetPlaceholderText(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(PlaceholderTextProperty);
        }

        public static void SetPlaceholderForeground(DependencyObject dependencyObject, Brush value)
        {
            dependencyObject.SetValue(PlaceholderForegroundProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
        public static void SetPlaceholderText(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(PlaceholderTextProperty, value);
        }

        private static void OnPlaceholderTextChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            bool value = false;
            // Null and empty strings both leave the flag false.
            if (dependencyPropertyChangedEventArgs.NewValue is string value2 && !string.IsNullOrEmpty(value2))
            {
                value = true;
            }

            // The write goes through the key, because SetValue on the public read-only property is
            // rejected.
            dependencyObject.SetValue(HasPlaceholderTextPropertyKey, BooleanBox.FromValue(in value));
        }
    }
}

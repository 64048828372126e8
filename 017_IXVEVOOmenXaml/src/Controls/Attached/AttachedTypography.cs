/*
 * Adds attached typography properties: a character casing that rewrites string content, and a font
 * option that sets font family, style and weight together. Values pass through CharacterCasingBox
 * and FontOptionBox, and the change callbacks apply each new value straight to the target.
 * CharacterCasing inherits down the tree, while FontOption applies only where it is set and only
 * to Control or TextBlock targets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Xaml.Boxes;
using IXVEVO.Omen.Xaml.Markup;
using IXVEVO.Omen.Xaml.Markup.Fonts;

namespace IXVEVO.Omen.Xaml.Controls.Attached
{
    public static class AttachedTypography
    {
        /// <summary>
        /// Casing inherits and is marked as affecting measure and arrange, so a new value can
        /// change the size of elements that pick it up.
        /// </summary>
        public static readonly DependencyProperty CharacterCasingProperty = DependencyProperty.RegisterAttached(nameof(CharacterCasing), typeof(CharacterCasing), typeof(AttachedTypography), new FrameworkPropertyMetadata(CharacterCasingBox.Normal, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits, OnCharacterCasingChanged));

        /// <summary>
        /// The declared type is nullable FontOption with a null default, so an unset element stores
        /// null rather than a boxed option.
        /// </summary>
        public static readonly DependencyProperty FontOptionProperty = DependencyProperty.RegisterAttached(nameof(FontOption), typeof(FontOption?), typeof(AttachedTypography), new PropertyMetadata(default(FontOption?), OnFontOptionChanged));

        public static CharacterCasing GetCharacterCasing(DependencyObject dependencyObject)
        {
            return CharacterCasingBox.FromObject(dependencyObject.GetValue(CharacterCasingProperty));
        }

        public static FontOption GetFontOption(DependencyObject dependencyObject)
        {
            // A null stored value, meaning no option was set, is swapped for the Primary box
            // before unboxing.
            var box = dependencyObject.GetValue(FontOptionProperty) ?? FontOptionBox.Primary;
            return FontOptionBox.FromObject(box);
        }

        public static void SetCharacterCasing(DependencyObject dependencyObject, CharacterCasing value)
        {
            dependencyObject.SetValue(CharacterCasingProperty, CharacterCasingBox.FromValue(in value));
        }

        public static void SetFontOption(DependencyObject dependencyObject, FontOption? value)
        {
            // A null argument is stored as the box for default(FontOption) rather than as null, so
            // the property never returns to its unset state through this setter.
            dependencyObject.SetValue(FontOptionProperty, FontOptionBox.FromValue(value.GetValueOrDefault()));
        }

        /// <summary>
        /// Only string Content on a Button or ContentPresenter is touched, and it is upper- or
        /// lower-cased to match the new casing value; other content types are left alone.
        /// </summary>
        private static void OnCharacterCasingChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is Button button && button.Content is string buttonContent)
            {
                // Content is replaced with the cased text, so the original casing is lost;
                // switching back to Normal keeps whatever casing was last applied.
                button.Content = ApplyCasing(buttonContent, CharacterCasingBox.FromObject(dependencyPropertyChangedEventArgs.NewValue));
            }
            else if (dependencyObject is ContentPresenter contentPresenter && contentPresenter.Content is string presenterContent)
            {
                contentPresenter.Content = ApplyCasing(presenterContent, CharacterCasingBox.FromObject(dependencyPropertyChangedEventArgs.NewValue));
            }
        }

        private static string ApplyCasing(string text, CharacterCasing casing)
        {
            // Invariant casing is used, so the result does not depend on the current culture; any
            // casing other than Upper or Lower returns the text unchanged.
            return casing switch
                   {
                       CharacterCasing.Upper => text.ToUpperInvariant(),
                       CharacterCasing.Lower => text.ToLowerInvariant(),
                       _                     => text
                   };
        }

        private static void OnFontOptionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // NewValue is null after the property is cleared, and FontOptionBox then yields
            // Primary.
            var option = FontOptionBox.FromObject(dependencyPropertyChangedEventArgs.NewValue);
            // Bold, heavy and medium options stay upright, bold italic maps to Oblique, while
            // only the italic variants without bold map to Italic.
            var style = option switch
                        {
                            FontOption.PrimaryBold       => FontStyles.Normal,
                            FontOption.PrimaryBoldItalic => FontStyles.Oblique,
                            FontOption.PrimaryHeavy      => FontStyles.Normal,
                            FontOption.PrimaryItalic     => FontStyles.Italic,
                            FontOption.PrimaryMedium     => FontStyles.Normal,
                            FontOption.PrimaryMediumItalic => FontStyles.Italic,
                            FontOption.PrimaryLightItalic => FontStyles.Italic,
                            _                            => FontStyles.Normal
                        };
            // Weight follows the middle word of the option name, for example PrimaryMediumItalic
            // gives Medium weight with Italic style, while Primary, Secondary and PrimaryItalic
            // stay Normal.
            var weight = option switch
                         {
                             FontOption.PrimaryBold         => FontWeights.Bold,
                             FontOption.PrimaryBoldItalic   => FontWeights.Bold,
                             FontOption.PrimaryHeavy        => FontWeights.Heavy,
                             FontOption.PrimaryMedium       => FontWeights.Medium,
                             FontOption.PrimaryMediumItalic => FontWeights.Medium,
                             FontOption.PrimaryLight        => FontWeights.Light,
                             FontOption.PrimaryLightItalic  => FontWeights.Light,
                             _                              => FontWeights.Normal
                         };

            // TextBlock does not derive from Control, so it needs its own branch; in both branches
            // the font family is bound through the shared palette binding for the option instead
            // of being set directly.
            if (dependencyObject is Control control)
            {
                control.SetBinding(Control.FontFamilyProperty, FontPaletteBindingSingleton.Instance.GetBinding(option));
                control.FontStyle = style;
                control.FontWeight = weight;
            }
            else if (dependencyObject is TextBlock textBlock)
            {
                textBlock.SetBinding(TextBlock.FontFamilyProperty, FontPaletteBindingSingleton.Instance.GetBinding(option));
                textBlock.FontStyle = style;
                textBlock.FontWeight = weight;
            }
            else
            {
                // Setting a font option on any other element type, such as a Run or
                // ContentPresenter, throws here.
                throw new NotSupportedException($"{dependencyObject.GetType().Name} is not supported.");
            }
        }
    }
}

/*
 * Fills a TextBlock from a format string in which {0} and {1} become hyperlinks, acting as a
 * multi-binding converter. Tokenizer splits the format into pieces, ConvertExecute turns each
 * placeholder piece into a supplied Hyperlink showing the matching link text, and
 * UpdateTextBlockWithValues rebuilds the TextBlock's inlines from the pieces in order. The
 * converter's result is always true; its real effect is the change made to the TextBlock.
 */
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Views;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public class TextBlockFormatToHyperlinkConverter : IMultiValueConverter
    {
        private readonly int MINIMUM_VALUES = 3;
        private readonly int FORMAT_VALUE = 1;
        private readonly int FIRST_LINK_VALUE = 2;
        private readonly int SECOND_LINK_VALUE = 3;
        private readonly int TEXT_BLOCK_VALUE = 0;

        // parameters
        // 0 : text block to fill
        // 1 : link control holding the format string and the link texts
        // 2 ~ 3: hyperlinks, one for each placeholder in the format string
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertInternal(values, targetType, parameter, culture);
        }

        protected virtual object ConvertInternal(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Index 3 is optional; with exactly three values the second placeholder gets no
            // hyperlink. Fewer than three values leaves the TextBlock untouched.
            if (values.Length >= MINIMUM_VALUES)
            {
                var controller = values[TEXT_BLOCK_VALUE] as TextBlock;
                var linkControl = values[FORMAT_VALUE] as LinkControl;
                // Unresolved or wrongly typed values at index 0 or 1 leave the TextBlock untouched.
                if (controller == null || linkControl == null)
                {
                    return true;
                }
                controller.Style = linkControl.TextStyle;

                var hyperlinks = new List<Hyperlink>();

                hyperlinks.Add(values[FIRST_LINK_VALUE] as Hyperlink);
                // The list always holds two entries, so indexing by placeholder number stays in
                // range, and a missing fourth value leaves a null in the second slot.
                hyperlinks.Add(values.Length > SECOND_LINK_VALUE ? values[SECOND_LINK_VALUE] as Hyperlink : null);

                // Lexical analysis
                var tokens = Tokenizer.ParseTokens(linkControl.LinkText);

                ConvertExecute(ref tokens, new List<string> { linkControl.FirstLinkText, linkControl.SecondLinkText }, hyperlinks);

                UpdateTextBlockWithValues(ref controller, tokens);
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        // First step,
        // use arguments to update hyperlink
        public virtual void ConvertExecute(ref List<Token> tokens, List<string> linkStrings, List<Hyperlink> hyperLinks)
        {
            // Example: the format "Read {0} and {1}." with link texts "terms" and "policy" turns
            // token "{0}" into the first Hyperlink showing "terms" and "{1}" into the second
            // showing "policy". Only the first token for each number is replaced, so a repeat, a
            // {2}, or a placeholder without a Hyperlink stays as literal text.
            for (int i = 0; i < linkStrings.Count; i++)
            {
                var tokenGetter = tokens.FirstOrDefault(p => String.Equals(p.Value as string, "{" + i.ToString() + "}"));

                if (tokenGetter != null)
                {
                    var updateContent = new Run(linkStrings[i]);
                    var linkResolver = hyperLinks[i];

                    if (linkResolver is Hyperlink currentHyperLink)
                    {
                        // Clearing first replaces link text left by an earlier conversion instead
                        // of appending to it.
                        currentHyperLink.Inlines.Clear();
                        currentHyperLink.Inlines.Add(updateContent);

                        tokenGetter.Value = currentHyperLink;
                    }
                }
            }
        }

        // final step,
        // update output
        public void UpdateTextBlockWithValues(ref TextBlock textBlock, List<Token> tokens)
        {
            // Clearing first also releases a hyperlink added by an earlier conversion, so the same
            // instance can be added to this TextBlock again below.
            textBlock.Inlines.Clear();
            textBlock.Text = string.Empty;

            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft)
            {
                // Hardcode the margin
                var margin = textBlock.Margin;
                margin.Right = 20;
                textBlock.Margin = margin;
                textBlock.FlowDirection = FlowDirection.RightToLeft;
            }

            // final stage to logic visual element.
            foreach (var item in tokens)
            {
                if (item.Value is Hyperlink linkItem)
                {
                    // add hyperlink
                    textBlock.Inlines.Add(linkItem);
                }
                else
                {
                    // Plain text, including empty pieces produced by the split, becomes a Run.
                    textBlock.Inlines.Add(new Run(item.Value as string));
                }
            }
        }
    }

    /// <summary>
    /// Value starts as the text piece from Tokenizer and is replaced by a Hyperlink when
    /// ConvertExecute fills a placeholder.
    /// </summary>
    public class Token
    {
        public Token(object value) { Value = value; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Tokenizer marks placeholder pieces with this type, though the converter finds them by their
    /// text, not by their type.
    /// </summary>
    public class HyperlinkToken : Token
    {
        public HyperlinkToken(object value) : base(value)
        {
        }
    }
}

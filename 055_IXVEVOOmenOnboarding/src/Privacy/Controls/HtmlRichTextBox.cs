/*
 * A RichTextBox whose content is set from an Html string: each change of the Html dependency
 * property converts the text through StringExtensions into a FlowDocument and makes it the box's
 * Document.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IXVEVO.Omen.Onboarding.Extensions;

namespace IXVEVO.Omen.Onboarding.Privacy.Controls
{
    internal sealed class HtmlRichTextBox : RichTextBox
    {
        /// <summary>
        /// Defaults to the empty string; the callback runs only when the value actually changes, so
        /// setting the same HTML again does not rebuild the document.
        /// </summary>
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.Register("Html", typeof(String), typeof(HtmlRichTextBox), new UIPropertyMetadata(String.Empty, OnHtmlChanged));

        public String Html
        {
            get { return (String)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }

        private static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is not HtmlRichTextBox htmlRichTextBox)
            {
                return;
            }

            // A null new value becomes the empty string before conversion.
            var flowDocument = (dependencyPropertyChangedEventArgs.NewValue?.ToString() ?? String.Empty).ConvertHtmlStringToFlowDocument();
            htmlRichTextBox.ChangeDocument(flowDocument);
        }

        private void ChangeDocument(FlowDocument flowDocument)
        {
            Document = flowDocument;
        }
    }
}

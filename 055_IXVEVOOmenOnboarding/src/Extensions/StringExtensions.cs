/*
 * Turns HTML text into a WPF FlowDocument in two steps: the HTMLConverter library rewrites the
 * HTML as XAML markup, then XamlReader parses that markup into objects.
 */
using System.Windows.Documents;
using System.Windows.Markup;
using HTMLConverter;

namespace IXVEVO.Omen.Onboarding.Extensions
{
    internal static class StringExtensions
    {
        internal static FlowDocument ConvertHtmlStringToFlowDocument(this string htmlString)
        {
            return htmlString.ConvertHtmlStringToXaml().ConvertXamlStringToFlowDocument();
        }

        internal static string ConvertHtmlStringToXaml(this string htmlString, bool asFlowDocument = true)
        {
            return HTMLConverter.HtmlToXamlConverter.ConvertHtmlToXaml(htmlString, asFlowDocument);
        }

        internal static FlowDocument ConvertXamlStringToFlowDocument(this string xamlString)
        {
            // The as cast yields null, not an exception, when the parsed root is not a
            // FlowDocument.
            return XamlReader.Parse(xamlString) as FlowDocument;
        }
    }
}

// Stands in for HTMLConverter.HtmlToXamlConverter (Microsoft's HtmlToXaml sample): turns HTML into
// WPF flow-content XAML. Block elements become Paragraphs, Sections and Lists; b/strong, i/em, u,
// a, br and span become Bold, Italic, Underline, Hyperlink, LineBreak and Span. The HTML is parsed
// by HtmlAgilityPack.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using HtmlAgilityPack;

namespace HTMLConverter
{
    public static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly string[] BlockElements =
        {
            "p", "div", "section", "article", "header", "footer", "main", "nav", "aside", "blockquote", "pre",
            "h1", "h2", "h3", "h4", "h5", "h6", "ul", "ol", "li", "table", "thead", "tbody", "tfoot", "tr", "td", "th",
            "dl", "dt", "dd", "form", "center", "address", "figure", "html", "body"
        };

        private static readonly string[] SkippedElements = { "head", "script", "style", "title", "meta", "link", "#comment" };

        /// <summary>
        /// Returns a FlowDocument (asFlowDocument) or a Section holding the converted HTML, as XAML text.
        /// </summary>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var html = new HtmlDocument();
            html.LoadHtml(htmlString ?? string.Empty);

            var text = new StringWriter();
            using (var xaml = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xaml.WriteStartElement(asFlowDocument ? "FlowDocument" : "Section", XamlNamespace);
                xaml.WriteAttributeString("xml", "space", null, "preserve");
                WriteBlocks(html.DocumentNode, xaml);
                xaml.WriteEndElement();
            }
            return text.ToString();
        }

        private static bool IsBlock(HtmlNode node) => BlockElements.Contains(node.Name);

        private static bool IsSkipped(HtmlNode node) => SkippedElements.Contains(node.Name);

        private static bool IsBlank(HtmlNode node) =>
            node.NodeType == HtmlNodeType.Text && string.IsNullOrWhiteSpace(WebUtility.HtmlDecode(node.InnerText));

        /// <summary>Writes the children as blocks; loose inline content is gathered into Paragraphs.</summary>
        private static void WriteBlocks(HtmlNode parent, XmlWriter xaml)
        {
            bool paragraphOpen = false;
            foreach (var child in parent.ChildNodes)
            {
                if (IsSkipped(child))
                {
                    continue;
                }
                if (IsBlock(child))
                {
                    if (paragraphOpen)
                    {
                        xaml.WriteEndElement();
                        paragraphOpen = false;
                    }
                    WriteBlock(child, xaml);
                }
                else if (paragraphOpen || !IsBlank(child))
                {
                    if (!paragraphOpen)
                    {
                        xaml.WriteStartElement("Paragraph", XamlNamespace);
                        paragraphOpen = true;
                    }
                    WriteInline(child, xaml);
                }
            }
            if (paragraphOpen)
            {
                xaml.WriteEndElement();
            }
        }

        private static void WriteBlock(HtmlNode node, XmlWriter xaml)
        {
            switch (node.Name)
            {
                case "ul":
                case "ol":
                    xaml.WriteStartElement("List", XamlNamespace);
                    xaml.WriteAttributeString("MarkerStyle", node.Name == "ol" ? "Decimal" : "Disc");
                    foreach (var item in node.ChildNodes.Where(c => !IsBlank(c) && !IsSkipped(c)))
                    {
                        xaml.WriteStartElement("ListItem", XamlNamespace);
                        if (item.Name == "li")
                        {
                            WriteBlocks(item, xaml);
                        }
                        else
                        {
                            xaml.WriteStartElement("Paragraph", XamlNamespace);
                            WriteInline(item, xaml);
                            xaml.WriteEndElement();
                        }
                        xaml.WriteEndElement();
                    }
                    xaml.WriteEndElement();
                    break;
                case "h1":
                case "h2":
                case "h3":
                case "h4":
                case "h5":
                case "h6":
                    xaml.WriteStartElement("Paragraph", XamlNamespace);
                    xaml.WriteAttributeString("FontWeight", "Bold");
                    xaml.WriteAttributeString("FontSize", (26 - 2 * (node.Name[1] - '0')).ToString());
                    WriteInlines(node, xaml);
                    xaml.WriteEndElement();
                    break;
                default:
                    if (node.ChildNodes.Any(IsBlock))
                    {
                        xaml.WriteStartElement("Section", XamlNamespace);
                        WriteBlocks(node, xaml);
                        xaml.WriteEndElement();
                    }
                    else
                    {
                        xaml.WriteStartElement("Paragraph", XamlNamespace);
                        WriteInlines(node, xaml);
                        xaml.WriteEndElement();
                    }
                    break;
            }
        }

        private static void WriteInlines(HtmlNode parent, XmlWriter xaml)
        {
            foreach (var child in parent.ChildNodes)
            {
                WriteInline(child, xaml);
            }
        }

        private static void WriteInline(HtmlNode node, XmlWriter xaml)
        {
            if (IsSkipped(node))
            {
                return;
            }
            if (node.NodeType == HtmlNodeType.Text)
            {
                var text = Regex.Replace(WebUtility.HtmlDecode(node.InnerText), @"\s+", " ");
                if (text.Length > 0)
                {
                    xaml.WriteString(text);
                }
                return;
            }
            switch (node.Name)
            {
                case "br":
                    xaml.WriteStartElement("LineBreak", XamlNamespace);
                    xaml.WriteEndElement();
                    return;
                case "img":
                case "hr":
                    return;
                case "b":
                case "strong":
                    xaml.WriteStartElement("Bold", XamlNamespace);
                    break;
                case "i":
                case "em":
                    xaml.WriteStartElement("Italic", XamlNamespace);
                    break;
                case "u":
                    xaml.WriteStartElement("Underline", XamlNamespace);
                    break;
                case "a":
                    xaml.WriteStartElement("Hyperlink", XamlNamespace);
                    var href = WebUtility.HtmlDecode(node.GetAttributeValue("href", string.Empty)).Trim();
                    if (href.Length > 0 && Uri.TryCreate(href, UriKind.RelativeOrAbsolute, out _))
                    {
                        xaml.WriteAttributeString("NavigateUri", href);
                    }
                    break;
                default:
                    xaml.WriteStartElement("Span", XamlNamespace);
                    break;
            }
            WriteInlines(node, xaml);
            xaml.WriteEndElement();
        }
    }
}

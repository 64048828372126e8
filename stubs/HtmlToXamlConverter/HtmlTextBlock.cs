// Stands in for the HtmlToXamlConverter.HtmlTextBlock control that came with the HtmlToXaml
// converter: a TextBlock whose Text is HTML. The HTML is converted to flow content and shown as the
// block's inlines; links are resolved against BaseUri and open in the default browser.
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;

namespace HtmlToXamlConverter
{
    public class HtmlTextBlock : TextBlock
    {
        public static new readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(HtmlTextBlock),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnContentChanged));

        public static readonly DependencyProperty BaseUriProperty =
            DependencyProperty.Register("BaseUri", typeof(Uri), typeof(HtmlTextBlock), new PropertyMetadata(null, OnContentChanged));

        public static readonly DependencyProperty FirstLineIndentProperty =
            DependencyProperty.Register("FirstLineIndent", typeof(double), typeof(HtmlTextBlock), new PropertyMetadata(0.0, OnContentChanged));

        /// <summary>Font name (or FontFamily) used when FallbackFontFamily is not set.</summary>
        public static readonly DependencyProperty FallBackFontNameProperty =
            DependencyProperty.Register("FallBackFontName", typeof(object), typeof(HtmlTextBlock), new PropertyMetadata(null, OnFontChanged));

        public static readonly DependencyProperty FallbackFontFamilyProperty =
            DependencyProperty.Register("FallbackFontFamily", typeof(FontFamily), typeof(HtmlTextBlock), new PropertyMetadata(null, OnFontChanged));

        public HtmlTextBlock()
        {
            AddHandler(Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler(OnRequestNavigate));
        }

        public new string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Uri BaseUri
        {
            get => (Uri)GetValue(BaseUriProperty);
            set => SetValue(BaseUriProperty, value);
        }

        public double FirstLineIndent
        {
            get => (double)GetValue(FirstLineIndentProperty);
            set => SetValue(FirstLineIndentProperty, value);
        }

        public object FallBackFontName
        {
            get => GetValue(FallBackFontNameProperty);
            set => SetValue(FallBackFontNameProperty, value);
        }

        public FontFamily FallbackFontFamily
        {
            get => (FontFamily)GetValue(FallbackFontFamilyProperty);
            set => SetValue(FallbackFontFamilyProperty, value);
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HtmlTextBlock)d).Render();
        }

        private static void OnFontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var block = (HtmlTextBlock)d;
            if (block.FallbackFontFamily != null)
            {
                block.FontFamily = block.FallbackFontFamily;
            }
            else if (block.FallBackFontName is FontFamily family)
            {
                block.FontFamily = family;
            }
            else if (block.FallBackFontName is string name && name.Length > 0)
            {
                block.FontFamily = new FontFamily(name);
            }
        }

        private void Render()
        {
            Inlines.Clear();
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }
            Section section;
            try
            {
                section = XamlReader.Parse(HTMLConverter.HtmlToXamlConverter.ConvertHtmlToXaml(Text, false)) as Section;
            }
            catch (Exception)
            {
                Inlines.Add(new Run(Text));
                return;
            }
            if (section == null)
            {
                return;
            }
            if (FirstLineIndent > 0)
            {
                Inlines.Add(new InlineUIContainer(new Border { Width = FirstLineIndent }));
            }
            AddBlocks(section.Blocks.ToList(), string.Empty);
            if (Inlines.LastInline is LineBreak last)
            {
                Inlines.Remove(last);
            }
        }

        private void AddBlocks(System.Collections.Generic.IEnumerable<Block> blocks, string marker)
        {
            foreach (var block in blocks)
            {
                switch (block)
                {
                    case Paragraph paragraph:
                        var inlines = paragraph.Inlines.ToList();
                        paragraph.Inlines.Clear();
                        if (marker.Length > 0)
                        {
                            Inlines.Add(new Run(marker));
                            marker = string.Empty;
                        }
                        foreach (var inline in inlines)
                        {
                            ResolveLinks(inline);
                            Inlines.Add(inline);
                        }
                        Inlines.Add(new LineBreak());
                        break;
                    case Section child:
                        AddBlocks(child.Blocks.ToList(), marker);
                        marker = string.Empty;
                        break;
                    case List list:
                        int number = 1;
                        foreach (var item in list.ListItems.ToList())
                        {
                            var itemMarker = list.MarkerStyle == TextMarkerStyle.Decimal ? number++ + ". " : "\u2022 ";
                            AddBlocks(item.Blocks.ToList(), itemMarker);
                        }
                        break;
                }
            }
        }

        private void ResolveLinks(Inline inline)
        {
            if (inline is Hyperlink link && link.NavigateUri != null && !link.NavigateUri.IsAbsoluteUri && BaseUri != null)
            {
                link.NavigateUri = new Uri(BaseUri, link.NavigateUri);
            }
            if (inline is Span span)
            {
                foreach (var child in span.Inlines.ToList())
                {
                    ResolveLinks(child);
                }
            }
        }

        private static void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (e.Uri != null && e.Uri.IsAbsoluteUri)
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
                e.Handled = true;
            }
        }
    }
}

using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Fonts
{
    internal sealed class FontPalette : IFontPalette
    {
        internal FontPalette(string name, string primary, string primaryBold, string primaryBoldItalic, string primaryHeavy, string primaryItalic, string primaryLight, string primaryLightItalic, string primaryMedium, string primaryMediumItalic, string secondary)
        {
            Name = name;
            Primary = new FontFamily(primary);
            PrimaryBold = new FontFamily(primaryBold);
            PrimaryBoldItalic = new FontFamily(primaryBoldItalic);
            PrimaryHeavy = new FontFamily(primaryHeavy);
            PrimaryItalic = new FontFamily(primaryItalic);
            PrimaryLight = new FontFamily(primaryLight);
            PrimaryLightItalic = new FontFamily(primaryLightItalic);
            PrimaryMedium = new FontFamily(primaryMedium);
            PrimaryMediumItalic = new FontFamily(primaryMediumItalic);
            Secondary = new FontFamily(secondary);
        }

        public string Name { get; }

        public FontFamily Primary { get; }

        public FontFamily PrimaryBold { get; }

        public FontFamily PrimaryBoldItalic { get; }

        public FontFamily PrimaryHeavy { get; }

        public FontFamily PrimaryItalic { get; }

        public FontFamily PrimaryLight { get; }

        public FontFamily PrimaryLightItalic { get; }

        public FontFamily PrimaryMedium { get; }

        public FontFamily PrimaryMediumItalic { get; }

        public FontFamily Secondary { get; }
    }
}

using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Fonts
{
    /// <summary>
    /// The font families used for the application text.
    /// </summary>
    public interface IFontPalette
    {
        string Name { get; }

        FontFamily Primary { get; }

        FontFamily PrimaryBold { get; }

        FontFamily PrimaryBoldItalic { get; }

        FontFamily PrimaryHeavy { get; }

        FontFamily PrimaryItalic { get; }

        FontFamily PrimaryLight { get; }

        FontFamily PrimaryLightItalic { get; }

        FontFamily PrimaryMedium { get; }

        FontFamily PrimaryMediumItalic { get; }

        FontFamily Secondary { get; }
    }
}

namespace IXVEVO.Omen.Xaml.Markup;

/// <summary>
/// The font of the current font palette that an element uses.
/// </summary>
public enum FontOption
{
    Primary,
    PrimaryBold,
    PrimaryBoldItalic,
    PrimaryHeavy,
    PrimaryItalic,
    PrimaryLight,
    PrimaryLightItalic,
    PrimaryMedium,
    PrimaryMediumItalic,
    Secondary
}

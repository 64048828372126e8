using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Media;

/// <summary>Defines media color extension methods.</summary>
public static class ColorExtensions
{
    /// <summary>Formats a color as hex string in ARGB format.</summary>
    public static string ToArgbHexString(this Color color)
    {
        // Each channel is written as two uppercase hex digits in A, R, G, B order, so Colors.Blue
        // gives "#FF0D7BFC".
        return $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
    }

    /// <summary>Creates a frozen solid color brush using a color.</summary>
    /// <param name="color">The color source.</param>
    /// <returns>The result of this operation.</returns>
    public static SolidColorBrush ToFrozenSolidColorBrush(this Color color)
    {
        var colorSolidColorBrush = new SolidColorBrush(color);
        // Frozen brushes are read-only, so they can be shared across threads and dispatchers and
        // cannot be changed by later setters.
        colorSolidColorBrush.Freeze();
        return colorSolidColorBrush;
    }
}

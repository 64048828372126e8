using System;

namespace IXVEVO.Omen.Xaml.Media;

/// <summary>Defines models of <see cref="System.Windows.Thickness" />.</summary>
/// <remarks>Thread safe.</remarks>
public static class Thickness
{
    /// <summary>Gets thickness with all sides set to zero.</summary>
    /// <value>The thickness.</value>
    public static System.Windows.Thickness Zero => LazyZero.Value;

    /// <summary>Gets thickness with all sides set to one.</summary>
    /// <value>The thickness.</value>
    public static System.Windows.Thickness One => LazyOne.Value;

    /// <summary>Gets thickness with all sides set to two.</summary>
    /// <value>The thickness.</value>
    public static System.Windows.Thickness Two => LazyTwo.Value;

    /// <summary>
    /// These static fields are declared after the properties that read them. That is harmless here
    /// because the properties are not fields, and they only read the Lazy values after static
    /// initialization has finished. The uniform constructor sets Left, Top, Right and Bottom to the
    /// same value. System.Windows.Thickness is a struct, so callers get a copy they can change
    /// without affecting the shared value.
    /// </summary>
    private static readonly Lazy<System.Windows.Thickness> LazyZero = new Lazy<System.Windows.Thickness>(static () => new System.Windows.Thickness(0));
    private static readonly Lazy<System.Windows.Thickness> LazyOne = new Lazy<System.Windows.Thickness>(static () => new System.Windows.Thickness(1));
    private static readonly Lazy<System.Windows.Thickness> LazyTwo = new Lazy<System.Windows.Thickness>(static () => new System.Windows.Thickness(2));
}

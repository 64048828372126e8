namespace IXVEVO.Omen.Core.UI.Common.Models;

using System.Windows;
using System.Windows.Media;

/// <summary>
/// Menu item for a P-key button. The position, size, thickness and line-end properties are plain
/// auto-properties with no change notice, so bindings read them only once unless the whole item is
/// replaced.
/// </summary>
public class PkeyMenuItem : MenuItem
{
    #region public field

    /// <summary>
    /// left distance
    /// </summary>
    public double MenuLeft { get; set; }

    /// <summary>
    /// top distance
    /// </summary>
    public double MenuTop { get; set; }

    /// <summary>
    /// item width
    /// </summary>
    public override double MenuWidth { get; set; }

    /// <summary>
    /// setting thinkness
    /// </summary>
    public Thickness MenuThickness { get; set; }

    /// <summary>
    /// Line start position
    /// </summary>
    public Point MenuLineStartPos { get; set; }

    /// <summary>
    /// Line end position
    /// </summary>
    public Point MenuLineEndPos { get; set; }

    /// <summary>
    /// item bg color
    /// </summary>
    public SolidColorBrush MenuBackgroundColor
    {
        get => _menuBackgroundColor;
        // Raises change notice only through SetProperty, so the brush can be swapped at runtime
        // and the UI updates.
        set => SetProperty(ref _menuBackgroundColor, value, nameof(MenuBackgroundColor));
    }

    #endregion public field

    #region private field

    private SolidColorBrush _menuBackgroundColor;

    #endregion private field

    #region public field

    /// <summary>
    /// assign text style
    /// </summary>
    public Style AssignTextStyle
    {
        get => _assignTextStyle;
        // Notifies bindings, so the assign text can be restyled after the item is shown.
        set => SetProperty(ref _assignTextStyle, value, nameof(AssignTextStyle));
    }

    #endregion public methed

    #region private methed

    private Style _assignTextStyle;

    #endregion private methed

    #region ICommand

    /// <summary>
    /// pkey menu command
    /// </summary>
    public Prism.Commands.DelegateCommand<object> MenuPkeyCommand { get; set; }

    #endregion ICommand
}

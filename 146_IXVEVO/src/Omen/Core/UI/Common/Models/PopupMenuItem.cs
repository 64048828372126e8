/*
 * Holds bindable display and layout settings for a popup menu item: description and confirm text,
 * minimum sizes, text block width, offsets, measured size, visibility flags, image opacities and
 * font size. Every setter stores its value through the inherited SetProperty and passes the
 * property's own name. All properties except FontSize can be overridden by subclasses.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models;

public class PopupMenuItem : MenuItem
{
    #region private field

    private string _menuDescription;
    private string _menuConfirmText;
    /// <summary>
    /// Default sizes before anything is assigned: a minimum of 80 high by 120 wide, and a text
    /// block width of 256.
    /// </summary>
    private double _minHeight = 80.0;
    private double _minWidth = 120.0;
    /// <summary>
    /// This is the backing field of TextBlockWidth, not a separate default-width setting.
    /// </summary>
    private double _defaultWidth = 256.0;
    /// <summary>
    /// Offsets and the measured popup size start at 0 until the caller assigns them.
    /// </summary>
    private double _verticalOffset;
    private double _horizontalOffset;
    private double _popBlockActualHeight;
    private double _popBlockActualWidth;
    private bool _menuEllipseVisibility;
    /// <summary>
    /// The close button starts visible and the ellipse starts hidden.
    /// </summary>
    private bool _closeButtonVisibility = true;
    /// <summary>
    /// Both opacities start at 0 until they are assigned.
    /// </summary>
    private double _menuImageOpacity;
    private double _menuImagePressedOpacity;
    /// <summary>
    /// Font size defaults to 14.
    /// </summary>
    private int _fontSize = 14;

    #endregion private field

    #region public methed

    /// <summary>
    /// menu description
    /// </summary>
    public override string MenuDescription
    {
        get => _menuDescription;
        // Overrides the base description so that its value is stored in this class's own backing
        // field.
        set => SetProperty(ref _menuDescription, value, nameof(MenuDescription));
    }

    /// <summary>
    /// menu confirm text
    /// </summary>
    public virtual string MenuConfirmText
    {
        get => _menuConfirmText;
        set => SetProperty(ref _menuConfirmText, value, nameof(MenuConfirmText));
    }

    /// <summary>
    /// pop block minimum height
    /// </summary>
    public virtual double MenuMinHeight
    {
        get => _minHeight;
        set => SetProperty(ref _minHeight, value, nameof(MenuMinHeight));
    }

    /// <summary>
    /// pop block minimum width
    /// </summary>
    public virtual double MenuMinWidth
    {
        get => _minWidth;
        set => SetProperty(ref _minWidth, value, nameof(MenuMinWidth));
    }

    /// <summary>
    /// Block width
    /// </summary>
    public virtual double TextBlockWidth
    {
        // Reads the field that starts at 256, so an unset text block width is 256.
        get => _defaultWidth;
        set => SetProperty(ref _defaultWidth, value, nameof(TextBlockWidth));
    }

    /// <summary>
    /// vertical offset
    /// </summary>
    public virtual double VerticalOffset
    {
        get => _verticalOffset;
        set => SetProperty(ref _verticalOffset, value, nameof(VerticalOffset));
    }

    /// <summary>
    /// horizontal offset
    /// </summary>
    public virtual double HorizontalOffset
    {
        get => _horizontalOffset;
        set => SetProperty(ref _horizontalOffset, value, nameof(HorizontalOffset));
    }

    /// <summary>
    /// Pop block height
    /// </summary>
    public virtual double PopBlockActualHeight
    {
        // Holds a measured height assigned from outside; this class does not compute it.
        get => _popBlockActualHeight;
        set => SetProperty(ref _popBlockActualHeight, value, nameof(PopBlockActualHeight));
    }

    /// <summary>
    /// Pop block width
    /// </summary>
    public virtual double PopBlockActualWidth
    {
        get => _popBlockActualWidth;
        set => SetProperty(ref _popBlockActualWidth, value, nameof(PopBlockActualWidth));
    }

    /// <summary>
    /// The ellipse visibile
    /// </summary>
    public virtual bool MenuEllipseVisibility
    {
        get => _menuEllipseVisibility;
        set => SetProperty(ref _menuEllipseVisibility, value, nameof(MenuEllipseVisibility));
    }

    /// <summary>
    /// close button visibility
    /// </summary>
    public virtual bool CloseButtonVisibility
    {
        get => _closeButtonVisibility;
        set => SetProperty(ref _closeButtonVisibility, value, nameof(CloseButtonVisibility));
    }

    /// <summary>
    /// menu normal opacity
    /// </summary>
    public virtual double MenuImageOpacity
    {
        get => _menuImageOpacity;
        set => SetProperty(ref _menuImageOpacity, value, nameof(MenuImageOpacity));
    }

    /// <summary>
    /// menu iamge opacity
    /// </summary>
    public virtual double MenuImagePressedOpacity
    {
        get => _menuImagePressedOpacity;
        set => SetProperty(ref _menuImagePressedOpacity, value, nameof(MenuImagePressedOpacity));
    }

    /// <summary>
    /// font size
    /// </summary>
    public int FontSize
    {
        get => _fontSize;
        set => SetProperty(ref _fontSize, value, nameof(FontSize));
    }

    #endregion public methed
}

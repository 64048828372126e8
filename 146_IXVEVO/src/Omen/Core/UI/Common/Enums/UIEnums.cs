namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    /// <summary>
    /// Values start at 1.
    /// </summary>
    public enum AudioTrebleBass
    {
        Treble = 1,
        Bass = 2
    }

    public enum ColorPickerMode
    {
        Basic,
        Advanced
    }

    /// <summary>
    /// Identifies which button closed a confirm dialog.
    /// </summary>
    public enum ConfirmDialogButtonType
    {
        Close,
        Left,
        Center,
        Right
    }

    public enum GifPlayStatus
    {
        Play,
        Pause
    }

    public enum HeaderBackgroundTypes
    {
        Alert,
        Error,
        Success,
        Warning,
        Info,
        Reminder,
        // Blue header of the performance page's unleashed-mode panel.
        HeaderBlueGround
    }

    public enum InforBarViewStyles
    {
        SingleLayer,
        MultiLayer
    }

    public enum OmenListDataHoverButton
    {
        Rename,
        Duplicate,
        Delete,
        Favorite
    }

    /// <summary>
    /// ALL selects every SDK update. The other members select a single SDK.
    /// </summary>
    public enum OmenSdkUpdateType
    {
        ALL,
        INTELSDK,
        AMDSDK,
        RTKSDK,
        NONE
    }

    public enum PavilionColor
    {
        None,
        White,
        Purple,
        Green
    }

    public enum PopMsgType
    {
        Up,
        Down,
        Left,
        Right,
        RightDown,
        Normal,
        // Tooltip styles the performance pages use: plain text, a warning, an icon with text, and
        // an icon with spaced text.
        General,
        Warning,
        Icon_text,
        Icon_text_space
    }

    public enum ShellAppearanceEnum
    {
        Regular,
        Drx
    }
}

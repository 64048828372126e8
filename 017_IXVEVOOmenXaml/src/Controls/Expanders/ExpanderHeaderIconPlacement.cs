namespace IXVEVO.Omen.Xaml.Controls.Expanders
{
    /// <summary>
    /// Whether the expander header icon comes after or before the header.
    /// </summary>
    public enum ExpanderHeaderIconPlacement
    {
        After,
        Before
    }
}

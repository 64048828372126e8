namespace IXVEVO.Omen.Xaml.Controls.Attached
{
    /// <summary>
    /// Where an attached label is placed relative to its element.
    /// </summary>
    public enum AttachedLabelPlacement
    {
        Top,
        Left
    }
}

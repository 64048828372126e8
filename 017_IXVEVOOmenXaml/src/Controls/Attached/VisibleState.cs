namespace IXVEVO.Omen.Xaml.Controls.Attached
{
    /// <summary>
    /// The visible state attached to an element.
    /// </summary>
    public enum VisibleState
    {
        None
    }
}

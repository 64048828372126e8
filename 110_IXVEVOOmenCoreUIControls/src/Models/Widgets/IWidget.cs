namespace IXVEVO.Omen.Core.UI.Controls.Models.Widgets
{
    /// <summary>
    /// A widget view model shown in the widget grid; <see cref="Width" /> and <see cref="Height" /> are its size in grid cells.
    /// </summary>
    public interface IWidget
    {
        int Height { get; }

        int Id { get; set; }

        string Name { get; }

        int Width { get; }
    }
}

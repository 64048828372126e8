namespace IXVEVO.Omen.Core.UI.Controls.Models.Widgets
{
    /// <summary>
    /// A widget that is initialized once its view has been placed in the widget grid.
    /// </summary>
    public interface IInitializableWidget
    {
        void Initialize();
    }
}

namespace IXVEVO.Omen.Application.Foreground.App
{
    /// <summary>
    /// The main window as the container registers it; CreateShell resolves it and shows it as the
    /// application's window.
    /// </summary>
    public interface IShell
    {
    }
}

namespace IXVEVO.Omen.Core.Common.PowerShellWrapper
{
    /// <summary>
    /// Runs PowerShell commands (the game launcher starts UWP games with "start 'shell:AppsFolder\...'").
    /// </summary>
    public interface IPowerShellWrapper
    {
        void Invoke(string command);
    }
}

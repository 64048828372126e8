namespace IXVEVO.Omen.Features.Services.Install.Installer.Module.Models
{
    /// <summary>
    /// Shared state of the super installer screens; registered once as a singleton.
    /// </summary>
    public interface ISuperInstallerControlModel
    {
    }
}

/*
 * Empty ISuperInstallerControlModel implementation that holds no state; SuperInstallerModule
 * registers it as a singleton.
 */
namespace IXVEVO.Omen.Features.Services.Install.Installer.Module.Models
{
    public class SuperInstallerControlModel : ISuperInstallerControlModel
    {
        public SuperInstallerControlModel()
        {

        }
    }
}

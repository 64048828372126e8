/*
 * Declares one migration step that does its work through a supplied IRegistryService.
 */
using IXVEVO.Omen.Core.Utilities.RegistryProvider;

namespace IXVEVO.Omen.Application.Background.App.Internal.RegistryMigrations
{
    internal interface IRegistryMigration
    {
        void Execute(IRegistryService registryService);
    }
}

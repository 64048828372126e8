/*
 * Runs a fixed list of registry cleanup migrations against one injected registry service. Run
 * executes them synchronously in array order, and RunAsync queues the same loop on the thread pool
 * and returns its task.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Application.Background.App.Internal.RegistryMigrations;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;

namespace IXVEVO.Omen.Application.Background.App.Internal
{
    internal sealed class RegistryMigrationRunner : IRegistryMigrationRunner
    {
        private IRegistryMigration[] Migrations { get; } = new IRegistryMigration[]
        {
            new PrivacyRegistryMigration(),
            new RemotePlayRegistryMigration(),
            new RewardsRegistryMigration(),
        };

        internal RegistryMigrationRunner(IRegistryService registryService)
        {
            RegistryService = registryService;
        }

        private IRegistryService RegistryService { get; }

        public void Run()
        {
            // If an Execute call throws, the loop ends and later migrations are skipped; through
            // RunAsync the exception surfaces on the returned task.
            foreach (var migration in Migrations)
            {
                migration.Execute(RegistryService);
            }
        }

        public Task RunAsync()
        {
            return Task.Run(() => Run());
        }
    }
}

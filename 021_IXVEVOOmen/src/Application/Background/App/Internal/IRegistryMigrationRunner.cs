/*
 * Declares a migration runner with both a blocking Run and an awaitable RunAsync.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Application.Background.App.Internal
{
    internal interface IRegistryMigrationRunner
    {
        void Run();
        Task RunAsync();
    }
}

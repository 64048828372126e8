/*
 * Contract for checking whether a mandatory store update is required, keeping that result, and
 * starting an update run or a retry run.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.StoreUpdater;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;

public interface IUpdaterService
{
    StoreCheckState UpdateCheckState { get; set; }
    Task<StoreCheckState> CheckForUpdatesAsync();
    public void ExecuteTask();
    public void ExecuteRetryTask();
}

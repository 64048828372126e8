using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Threading.Tasks
{
    /// <summary>
    /// Shared tasks that are already complete, so they are not created again on each call.
    /// </summary>
    public static class TaskConstants
    {
        public static Task<bool> FalseTaskResult { get; } = Task.FromResult(false);

        public static Task<bool> TrueTaskResult { get; } = Task.FromResult(true);
    }
}

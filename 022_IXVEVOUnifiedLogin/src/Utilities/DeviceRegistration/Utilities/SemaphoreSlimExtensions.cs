/*
 * Runs an async function while holding a SemaphoreSlim slot and releases the slot when the
 * function finishes or throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Utilities
{
    public static class SemaphoreSlimExtensions
    {
        public static async Task<TResult> RunFuncWithLockAsync<TResult>(
            this SemaphoreSlim semaphore, Func<Task<TResult>> func)
        {
            return await RunFuncWithLockAsync(semaphore, func, CancellationToken.None);
        }

        /// <summary>
        /// Cancellation is checked before waiting and again once the slot is taken. If the second
        /// check throws, finally still releases the slot.
        /// </summary>
        public static async Task<TResult> RunFuncWithLockAsync<TResult>(
            this SemaphoreSlim semaphore, Func<Task<TResult>> func, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            await semaphore.WaitAsync();
            try
            {
                ct.ThrowIfCancellationRequested();
                return await func();
            }
            finally
            {
                semaphore.Release();
            }
        }

        public static async Task<TResult> TryRunFuncWithLockAsync<TResult>(
            this SemaphoreSlim semaphore,
            Func<Task<TResult>> func)
        {
            return await TryRunFuncWithLockAsync(semaphore, func, CancellationToken.None);
        }

        /// <summary>
        /// Any exception, cancellation included, is swallowed and default(TResult) is returned, for
        /// example null for a reference type or false for bool. Callers cannot tell a failure from
        /// a genuine default result.
        /// </summary>
        public static async Task<TResult> TryRunFuncWithLockAsync<TResult>(
            this SemaphoreSlim semaphore,
            Func<Task<TResult>> func,
            CancellationToken ct)
        {
            try
            {
                return await RunFuncWithLockAsync(semaphore, func, ct);
            }
            catch (Exception)
            {
                return await Task.FromResult(default(TResult));
            }
        }
    }
}

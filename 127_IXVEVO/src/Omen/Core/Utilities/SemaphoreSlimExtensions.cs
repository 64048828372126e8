/*
 * Extension methods that run a synchronous action or an asynchronous delegate while holding one
 * slot of a SemaphoreSlim. The slot is released in a finally block, so it is returned even when
 * the delegate throws. Overloads without a token forward to the cancellable versions with
 * CancellationToken.None. The Try variant wraps RunFuncWithLockAsync and turns any exception into
 * a logged default result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities
{
    public static class SemaphoreSlimExtensions
    {
        public static void RunWithLock(this SemaphoreSlim semaphoreSlim, Action action)
        {
            // Blocks the calling thread until a slot is free. With a semaphore of count one, this
            // acts as a mutual-exclusion lock.
            semaphoreSlim.Wait();

            try
            {
                action();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public static async Task RunWithLockAsync(this SemaphoreSlim semaphoreSlim, Func<Task> func)
        {
            await semaphoreSlim.RunWithLockAsync(func, CancellationToken.None);
        }

        public static async Task RunWithLockAsync(this SemaphoreSlim semaphoreSlim, Func<Task> func, CancellationToken cancellationToken)
        {
            // Waiting happens before the try, so a cancelled wait, which throws
            // OperationCanceledException, never reaches Release. Releasing a slot that was never
            // acquired would raise the count and let an extra caller in. ConfigureAwait(true)
            // resumes on the captured context, so func starts there.
            await semaphoreSlim.WaitAsync(cancellationToken).ConfigureAwait(true);

            try
            {
                await func().ConfigureAwait(true);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public static async Task<TResult> RunFuncWithLockAsync<TResult>(this SemaphoreSlim semaphoreSlim, Func<Task<TResult>> func)
        {
            return await semaphoreSlim.RunFuncWithLockAsync(func, CancellationToken.None);
        }

        public static async Task<TResult> RunFuncWithLockAsync<TResult>(this SemaphoreSlim semaphore, Func<Task<TResult>> func, CancellationToken cancellationToken)
        {
            await semaphore.WaitAsync(cancellationToken).ConfigureAwait(true);

            try
            {
                return await func().ConfigureAwait(true);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public static async Task<TResult> TryRunFuncWithLockAsync<TResult>(this SemaphoreSlim semaphore, Func<Task<TResult>> func)
        {
            return await semaphore.TryRunFuncWithLockAsync(func, CancellationToken.None);
        }

        public static async Task<TResult> TryRunFuncWithLockAsync<TResult>(this SemaphoreSlim semaphore, Func<Task<TResult>> func, CancellationToken cancellationToken)
        {
            try
            {
                // Catches failures from both the wait, including cancellation, and from func. The
                // full exception text is logged and default(TResult) is returned, for example null
                // for reference types or 0 for int.
                return await semaphore.RunFuncWithLockAsync(func, cancellationToken).ConfigureAwait(true);
            }
            catch (Exception exception)
            {
                CoreUtilitiesLogger.LogError($"{exception}");
                return default;
            }
        }
    }
}

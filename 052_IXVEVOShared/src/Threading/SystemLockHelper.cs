 /*
  * Provides a lock that spans processes, built on named auto-reset EventWaitHandles. AcquireLock
  * builds the object name, then opens or creates the event and takes the lock by consuming its
  * signal with WaitOne. If the event is unsignaled, InternalAcquireLockAsync polls until it is
  * signaled or the wait is cancelled. Each acquisition stores its handle under a new Guid, which
  * ReleaseLock needs to signal the event and close the handle; Guid.Empty means no lock was taken.
  */
 using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Shared.Enums;

namespace IXVEVO.Shared.Threading
{
    public sealed class SystemLockHelper : ISystemLockHelper
    {
        public SystemLockHelper()
        {
            WaitHandles = new ConcurrentDictionary<Guid, EventWaitHandle>();
        }

        /// <summary>
        /// Signals and closes any handles still held at finalization, so waiters on those names can
        /// proceed.
        /// </summary>
        ~SystemLockHelper()
        {
            foreach (var i in WaitHandles)
            {
                i.Value.Set();
                i.Value.Close();
            }

            WaitHandles.Clear();
        }

        /// <summary>
        /// Maps each issued token to the handle it holds; only tokens found here are released.
        /// </summary>
        private ConcurrentDictionary<Guid, EventWaitHandle> WaitHandles { get; }

        public async Task<Guid> AcquireLock(string lockName, LockType lockType = LockType.Verbatim, CancellationToken cancellationToken = new CancellationToken(), int cancellationCheckFrequency = 1000)
        {
            var verbatimName = GenerateLockName(lockName, lockType);

            if (EventWaitHandle.TryOpenExisting(verbatimName, out var openedWait)) return await InternalAcquireLockAsync(openedWait, cancellationToken, cancellationCheckFrequency).ConfigureAwait(false);

            // The event starts signaled, so the WaitOne(0) below takes the lock; if the name
            // already exists, the existing event is opened instead and its current state decides.
            var eventWaitHandle = new EventWaitHandle(true, EventResetMode.AutoReset, verbatimName);

            if (!eventWaitHandle.WaitOne(0)) return await InternalAcquireLockAsync(eventWaitHandle, cancellationToken, cancellationCheckFrequency).ConfigureAwait(false);

            var guid = Guid.NewGuid();

            return WaitHandles.TryAdd(guid, eventWaitHandle) ? guid : Guid.Empty;
        }

        public void ReleaseLock(Guid token)
        {
            // Unknown or already released tokens are ignored.
            if (!WaitHandles.TryRemove(token, out var waitHandle)) return;

            // Because the event auto-resets, Set lets exactly one waiter through, or stays
            // signaled for the next caller.
            waitHandle.Set();
            waitHandle.Close();
        }

        private string GenerateLockName(string lockName, LockType lockType)
        {
            // A backslash separates the Local or Global prefix, so "a\b" with Global becomes
            // "Global\a_b".
            var result = lockName.Replace('\\', '_');

            switch (lockType)
            {
                case LockType.Local:
                    result = "Local\\" + result;
                    break;
                case LockType.Global:
                    result = "Global\\" + result;
                    break;
                case LockType.Verbatim:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Internal asynchronous lock acquiring
        /// </summary>
        /// <param name="cancellationCheckFrequency">Check cancellation token frequency</param>
        private async Task<Guid> InternalAcquireLockAsync(EventWaitHandle eventWaitHandle, CancellationToken cancellationToken, int cancellationCheckFrequency)
        {
            if (eventWaitHandle.WaitOne(0))
            {
                var guid = Guid.NewGuid();
                return WaitHandles.TryAdd(guid, eventWaitHandle) ? guid : Guid.Empty;
            }

            // With no cancellable token the method does not wait, so a busy lock yields
            // Guid.Empty.
            if (cancellationToken != CancellationToken.None)
                return await Task.Run(() =>
                {
                    // Each WaitOne blocks for at most cancellationCheckFrequency milliseconds, so
                    // with 1000 a cancellation is noticed within about a second.
                    while (!cancellationToken.IsCancellationRequested)
                        if (eventWaitHandle.WaitOne(cancellationCheckFrequency))
                        {
                            var guid = Guid.NewGuid();
                            if (!WaitHandles.TryAdd(guid, eventWaitHandle))
                                return Guid.Empty;

                            return guid;
                        }

                    // On cancellation the handle is closed and Guid.Empty returned.
                    eventWaitHandle.Close();
                    return Guid.Empty;
                }, cancellationToken).ConfigureAwait(false);

            eventWaitHandle.Close();
            return Guid.Empty;
        }
    }
}

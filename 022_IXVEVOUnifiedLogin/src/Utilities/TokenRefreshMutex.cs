/*
 * Cross-process lock around token refresh, built on a named system mutex that every instance opens
 * by the same name. A caller constructs it, calls GetLock with a timeout in milliseconds, performs
 * the refresh and then disposes it. Dispose releases the mutex only if GetLock won it, then closes
 * the handle. Ownership is tracked in one flag per instance, and a Mutex can be released only by
 * the thread that acquired it, so Dispose has to run on the same thread as GetLock.
 */
using System;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

namespace IXVEVO.UnifiedLogin.Utilities
{
    class TokenRefreshMutex : IDisposable
    {
        private bool _isOwner;
        private Mutex _mutex;
        private const string MUTEXID = @"Global/a656f60e-e7c9-461b-9ffe-9f2e86b19aca";   

        public TokenRefreshMutex()
        {
            try
            {
                // Opening first lets later instances, in this or other processes, share the mutex
                // an earlier one created; any exception while opening falls through to creating
                // it.
                _mutex = Mutex.OpenExisting(MUTEXID);
            }
            catch
            {
                // Created without initial ownership, then given a rule allowing everyone full
                // control so that processes under other accounts can open it and wait on it.
                _mutex = new Mutex(false, MUTEXID);

                MutexAccessRule rule = new MutexAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    MutexRights.FullControl,
                    AccessControlType.Allow
                );

                MutexSecurity msec = new MutexSecurity();
                msec.AddAccessRule(rule);
                _mutex.SetAccessControl(msec);
            }
        }

        /// <summary>
        /// Call to request an exclusive lock. 
        /// Returns false if timeout occurred 
        /// </summary>
        public bool GetLock(int timeout)
        {
            try
            {
                Log.Info("TokenRefresh: Wait for access");
                // A negative timeout waits forever; zero tests the lock once without blocking.
                if (timeout < 0)
                {
                    _isOwner = _mutex.WaitOne(Timeout.Infinite, false);
                }
                else
                {
                    _isOwner = _mutex.WaitOne(timeout, false);
                }
                if (!_isOwner)
                {
                    Log.Info("TokenRefresh: Failed to get access");
                    // A timeout reaches the caller as TimeoutException rather than as a false
                    // return; only AbandonedMutexException is caught below.
                    throw new TimeoutException("Timeout waiting for exclusive access on TokenRefresh");
                }
                Log.Info("TokenRefresh: We own access");
            }
            catch (AbandonedMutexException)
            {
                // When this exception is raised, the thread already owns the mutex its previous
                // holder left without releasing. It releases it and waits again with no timeout,
                // so this path can block indefinitely.
                Log.Info("TokenRefresh: release handle and wait");
                _mutex.ReleaseMutex();
                _isOwner = _mutex.WaitOne(Timeout.Infinite, false);  
                Log.Info("TokenRefresh: We own access");
            }
            return _isOwner;
        }

        public void Dispose()
        {
            if (_mutex != null)
            {
                // Releasing a mutex this instance never acquired would throw, so the release is
                // skipped unless GetLock succeeded.
                if (_isOwner)
                {
                    _mutex.ReleaseMutex();
                    Log.Info("TokenRefresh: Release handle");
                }
                _mutex.Close();
            }

        }
    }
}

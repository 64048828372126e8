/*
 * Wraps one named system mutex so that processes opening the same name take turns using the fan
 * controller; callers wait, do their work, then release.
 */
using System;
using Ixvevo.Bridge.Logging;

namespace TyphonChasisLightingSDK
{
    static class MutexHelper
    {
        static OmenEventSource logger = OmenEventSource.Log;
        static System.Threading.Mutex mutex = null;

        static MutexHelper()
        {
            // Created unowned; the name makes it visible across processes.
            mutex = new System.Threading.Mutex(false, "Ixvevo.Bridge.Client.SDKs.TyphonChasisLightingSDK");
        }

        /// <summary>
        /// Returns false on timeout; callers should release only after a true result.
        /// </summary>
        public static bool WaitOneIfMutexExist(int timeout = 3000)
        {
            bool success = false;
            if (mutex != null)
            {
                try
                {
                    success = mutex.WaitOne(timeout);
                }
                catch (System.Threading.AbandonedMutexException ex)
                {
                    // The calling thread owns the mutex even when another process abandoned it.
                    logger.Error($"WaitOneIfMutexExist: {ex}");
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Release failures, such as releasing a mutex this thread does not own, are logged instead
        /// of thrown.
        /// </summary>
        public static void ReleaseIfMutexExist()
        {
            try
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                logger.Error($"ReleaseIfMutexExist: {ex}");
            }
        }
    }
}

/*
 * Runs a background thread that blocks on RegNotifyChangeKeyValue for one registry key and its
 * subtree, raising RegistryChange after each change. The constructor opens the key through
 * ULRegistryHelper. Start creates the thread once and starts it if it is not already alive. The
 * loop ends when _running or the thread reference is cleared, when a handler sets Stop, or when
 * the native call fails; its finally block then calls Stop, which removes all handlers. Stop and
 * Dispose only clear flags and references and do not interrupt the blocked native call, so the
 * thread exits at the next change notification.
 */
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace IXVEVO.UnifiedLogin.Services.Registry
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class RegistryKeyListener: IDisposable
    {
        /// <summary>
        /// Values match the Win32 REG_NOTIFY_CHANGE filter flags; only LAST_SET is used.
        /// </summary>
        [Flags]
        private enum REG_NOTIFY_CHANGE : uint
        {
            NAME = 1,
            ATTRIBUTES = 2,
            LAST_SET = 4,
            SECURITY = 8
        }

        public delegate void RegistryChangeDelegate(object sender, RegistryChangeEventArgs eventArgs);

        public event RegistryChangeDelegate RegistryChange;

        /// <summary>
        /// Static, so a single lock is shared by every listener instance.
        /// </summary>
        private static readonly object _syncObj = new object();
        private bool _running;
        private bool _disposedValue;

        private RegistryKey _registryKey;
        private REG_NOTIFY_CHANGE _notifyChange;

        private Thread _listenerThread;

        [DllImport("Advapi32.dll")]
        private static extern int RegNotifyChangeKeyValue(IntPtr hKey, bool watchSubtree,
            REG_NOTIFY_CHANGE notifyFilter, IntPtr hEvent, bool asynchronous);

        public RegistryKeyListener(string registryPath)
        {
            _registryKey = new ULRegistryHelper().GetRegistryKey(registryPath);
            // LAST_SET reports values being added, deleted or changed under the key.
            _notifyChange = REG_NOTIFY_CHANGE.LAST_SET;
        }


        public bool Start()
        {
            bool retVal = false;
            try
            {
                Log.Info("--> Registry Listener: Starting");
                lock (_syncObj)
                {
                    // A null key means the path could not be opened; Start then returns false and
                    // no thread is created.
                    if (_registryKey == null)
                    {
                        Log.Info("--> Registry Listener: registry key does not exist");
                        return retVal;
                    }

                    if (_listenerThread == null)
                    {
                        ThreadStart start = new ThreadStart(SetUpListener);
                        _listenerThread = new Thread(start);
                        _listenerThread.IsBackground = true;
                    }

                    if (!_listenerThread.IsAlive)
                    {
                        _running = true;
                        _listenerThread.Start();
                    }
                    // Also returns true when the thread was already running.
                    retVal = true;
                }
            }
            catch (Exception e)
            {
                Log.Info("--> Registry Listener: exception: " + e.Message);
            }
            finally
            {
                Log.Info("<-- Registry Listener: Starting");
            }

            return retVal;
        }

        public void Stop()
        {
            Log.Info("--> Stop regisistry listener");
            lock (_syncObj)
            {
                // Clearing the event drops all subscribers, so a listener started again needs its
                // handlers attached again.
                RegistryChange = null;
                _running = false;

                if (_listenerThread != null)
                {
                    _listenerThread = null;
                }
            }
            Log.Info("<-- Stop regisistry listener");
        }

        private void SetUpListener()
        {
            Log.Info("--> Registry Listener: SetUpListener");
            try
            {
                IntPtr handle = _registryKey.Handle.DangerousGetHandle();
                // A zero handle ends the thread before the loop starts, and the finally block
                // still runs Stop.
                if (handle == IntPtr.Zero)
                {
                    return;
                }
                while (_running)
                {
                    if (_listenerThread == null)
                    {
                        Log.Info("Registry Listener - thread null");
                        break;
                    }

                    // Synchronous with no event handle, so this thread blocks until a change
                    // occurs. A return of 0 means success.
                    int retVal = RegNotifyChangeKeyValue(handle, true,
                        _notifyChange, IntPtr.Zero, false);
                    // A change that arrives after the handlers were cleared takes the else branch
                    // and ends the loop.
                    if (retVal == 0 && RegistryChange != null)
                    {
                        Log.Info("Registry Listener - reg changed");
                        RegistryChangeEventArgs eventArgs = new RegistryChangeEventArgs();

                        RegistryChange(this, eventArgs);

                        if (eventArgs.Stop)
                            break;
                    }
                    else
                    {
                        Log.Info("Registry Listener - error checking registry");
                        break; // just get out
                    }
                }
                Log.Info("Registry Listener: stopping");

            }
            catch (Exception e)
            {
                Log.Info("Registry Listener: exception: " + e.Message);
            }
            finally
            {
                // Runs on every exit path, clearing the handlers, _running and the thread
                // reference.
                Stop();
            }
            Log.Info("<-- Registry Listener: SetUpListener");
        }
        /// <summary>
        /// The disposing flag is not used; both Dispose and the finalizer run Stop at most once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                Stop();
                _disposedValue = true;
            }
        }

        ~RegistryKeyListener()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

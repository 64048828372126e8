using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Watches one registry key (full path such as HKEY_CURRENT_USER\SOFTWARE\...) and its sub keys
    /// on a background thread, and raises Changed after every change of a value or a sub key name.
    /// A handler can end the watch by setting Stop; a failure raises Error and ends it too.
    /// </summary>
    public class RegistryChangeMonitor : IDisposable
    {
        private const int REG_NOTIFY_CHANGE_NAME = 0x1;
        private const int REG_NOTIFY_CHANGE_LAST_SET = 0x4;

        [DllImport("advapi32.dll")]
        private static extern int RegNotifyChangeKeyValue(SafeRegistryHandle hKey, bool bWatchSubtree, int dwNotifyFilter, SafeWaitHandle hEvent, bool fAsynchronous);

        private readonly RegistryHive _hive;
        private readonly string _subKeyPath;
        private readonly object _lock = new object();
        private ManualResetEvent _stopEvent;
        private Thread _thread;

        public event EventHandler<RegistryChangeEventArgs> Changed;
        public event EventHandler<RegistryChangeEventArgs> Error;

        public RegistryChangeMonitor(string registryPath)
        {
            int separator = registryPath.IndexOf('\\');
            string hiveName = separator < 0 ? registryPath : registryPath.Substring(0, separator);
            _subKeyPath = separator < 0 ? string.Empty : registryPath.Substring(separator + 1);
            _hive = GetHive(hiveName);
        }

        public bool Monitoring
        {
            get
            {
                lock (_lock)
                {
                    return _thread != null;
                }
            }
        }

        public void Start()
        {
            lock (_lock)
            {
                if (_thread != null)
                {
                    return;
                }
                _stopEvent = new ManualResetEvent(false);
                _thread = new Thread(MonitorThread)
                {
                    IsBackground = true,
                    Name = nameof(RegistryChangeMonitor)
                };
                _thread.Start(_stopEvent);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _stopEvent?.Set();
                _stopEvent = null;
                _thread = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void MonitorThread(object state)
        {
            ManualResetEvent stopEvent = (ManualResetEvent)state;
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(_hive, RegistryView.Default))
                using (RegistryKey key = baseKey.OpenSubKey(_subKeyPath, false))
                using (AutoResetEvent changeEvent = new AutoResetEvent(false))
                {
                    if (key == null)
                    {
                        throw new InvalidOperationException($"Registry key {_subKeyPath} does not exist.");
                    }
                    WaitHandle[] handles = { stopEvent, changeEvent };
                    while (true)
                    {
                        int result = RegNotifyChangeKeyValue(key.Handle, true, REG_NOTIFY_CHANGE_NAME | REG_NOTIFY_CHANGE_LAST_SET, changeEvent.SafeWaitHandle, true);
                        if (result != 0)
                        {
                            throw new System.ComponentModel.Win32Exception(result);
                        }
                        if (WaitHandle.WaitAny(handles) == 0)
                        {
                            break;
                        }
                        RegistryChangeEventArgs args = new RegistryChangeEventArgs(this);
                        Changed?.Invoke(this, args);
                        if (args.Stop)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Error?.Invoke(this, new RegistryChangeEventArgs(this) { Exception = ex });
            }
            finally
            {
                lock (_lock)
                {
                    if (_stopEvent == stopEvent)
                    {
                        _stopEvent = null;
                        _thread = null;
                    }
                }
                stopEvent.Dispose();
            }
        }

        private static RegistryHive GetHive(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    return RegistryHive.LocalMachine;
                case "HKEY_USERS":
                case "HKU":
                    return RegistryHive.Users;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    return RegistryHive.ClassesRoot;
                case "HKEY_CURRENT_CONFIG":
                    return RegistryHive.CurrentConfig;
                default:
                    return RegistryHive.CurrentUser;
            }
        }
    }
}

using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Shares one performance monitor subscription (CPU and GPU, simple data) among the background
    /// lighting features: every message from the monitor is handed to each registered callback.
    /// Callbacks are keyed by an id: a name string, or the subscribing object itself (098 zone items).
    /// </summary>
    public class SystemVitalsInfoUtility
    {
        private static readonly object _lock = new object();
        private static SystemVitalsInfoUtility _instance;
        private readonly Dictionary<object, PipeServer.ReceiveMsg> _callbackTable = new Dictionary<object, PipeServer.ReceiveMsg>();
        private readonly string _pipeServerName = "SystemVitalsInfoPerformanceMonitorBg" + Process.GetCurrentProcess().SessionId;
        private PipeServer _pipeServer;

        private SystemVitalsInfoUtility() { }

        public static SystemVitalsInfoUtility Instance
        {
            get
            {
                lock (_lock)
                {
                    return _instance ?? (_instance = new SystemVitalsInfoUtility());
                }
            }
        }

        public void AddPerformanceMonitorCallback(object id, PipeServer.ReceiveMsg callback)
        {
            lock (_lock)
            {
                _callbackTable[id] = callback;
                if (_pipeServer == null)
                {
                    _pipeServer = new PipeServer(_pipeServerName, ReceiveMsg_PerformanceMonitor);
                    _pipeServer.StartServer();
                    Register(true);
                }
            }
        }

        public void DismissPerformanceMonitorCallback(object id)
        {
            lock (_lock)
            {
                if (_callbackTable.Remove(id) && _callbackTable.Count == 0 && _pipeServer != null)
                {
                    Register(false);
                    _pipeServer.Dispose();
                    _pipeServer = null;
                }
            }
        }

        private void Register(bool register)
        {
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(register, _pipeServerName, PerformanceMonitorRegisterType.GPU_SIMPLE);
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(register, _pipeServerName, PerformanceMonitorRegisterType.CPU_SIMPLE);
        }

        private void ReceiveMsg_PerformanceMonitor(object msg)
        {
            PipeServer.ReceiveMsg[] callbacks;
            lock (_lock)
            {
                callbacks = _callbackTable.Values.ToArray();
            }
            foreach (var callback in callbacks)
            {
                callback?.Invoke(msg);
            }
        }
    }
}

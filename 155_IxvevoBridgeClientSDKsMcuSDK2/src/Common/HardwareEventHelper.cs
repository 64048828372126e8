using System;
using System.Collections.Generic;
using System.Linq;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common
{
    /// <summary>
    /// Routes the auto reports of opened devices to the callbacks registered for their handle
    /// index and report type. The device's command helper turns the raw report into a report
    /// type and a result object, which is what the callbacks receive.
    /// </summary>
    public static class HardwareEventHelper
    {
        private static readonly object _sync = new object();
        private static readonly Dictionary<Tuple<int, ReportType>, List<ReceiveMsg>> _callbacks = new Dictionary<Tuple<int, ReportType>, List<ReceiveMsg>>();

        public static bool AddReportCallback(int handleIndex, ReportType reportType, ReceiveMsg callback)
        {
            if (callback == null || HardwareCollection.Instance.GetHardware(handleIndex) == null)
                return false;
            lock (_sync)
            {
                var key = Tuple.Create(handleIndex, reportType);
                if (!_callbacks.TryGetValue(key, out var list))
                    _callbacks[key] = list = new List<ReceiveMsg>();
                if (!list.Contains(callback))
                    list.Add(callback);
                return true;
            }
        }

        public static bool DismissReportCallback(int handleIndex, ReportType reportType, ReceiveMsg callback)
        {
            lock (_sync)
            {
                return _callbacks.TryGetValue(Tuple.Create(handleIndex, reportType), out var list) && list.Remove(callback);
            }
        }

        /// <summary>
        /// Attached to each device IO: sender is the IO, msg the raw report.
        /// </summary>
        public static void AutoReplyCallback(object sender, object msg)
        {
            var io = sender as BasicIO;
            int handleIndex = HardwareCollection.Instance.GetIndex(io);
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware?.Mgr == null)
                return;

            object result;
            ReportType reportType = hardware.Mgr.AutoConvertReport(msg, out result);
            if (reportType == ReportType.None)
                return;

            ReceiveMsg[] callbacks;
            lock (_sync)
            {
                if (!_callbacks.TryGetValue(Tuple.Create(handleIndex, reportType), out var list))
                    return;
                callbacks = list.ToArray();
            }
            foreach (var callback in callbacks)
            {
                callback(hardware, result);
            }
        }

        /// <summary>
        /// Attached to each device IO: msg is the IoObjectMessage of a lost or unopenable device.
        /// No caller registers for these messages, so they end here.
        /// </summary>
        public static void HardwareStatusCallback(object sender, object msg)
        {
        }
    }
}

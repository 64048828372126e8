using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure
{
    /// <summary>
    /// The opened devices by handle index. Indexes start at 1 and are never reused.
    /// </summary>
    public class HardwareCollection
    {
        /// <summary>Held by the open helpers while they look up and add a device.</summary>
        public static Mutex OpenDeviceMutex = new Mutex();

        public static HardwareCollection Instance { get; } = new HardwareCollection();

        private readonly object _sync = new object();
        private readonly Dictionary<int, HardwareInfo> _hardwares = new Dictionary<int, HardwareInfo>();
        private int _nextIndex = 1;

        private HardwareCollection()
        {
        }

        public HardwareInfo GetHardware(int handleIndex)
        {
            lock (_sync)
            {
                _hardwares.TryGetValue(handleIndex, out var hardware);
                return hardware;
            }
        }

        /// <summary>
        /// Finds an added device by pid, vid, interface string and serial number (an empty serial
        /// number matches any).
        /// </summary>
        public HardwareInfo GetHardware(int pid, int vid, string compareString, string serialNumber)
        {
            lock (_sync)
            {
                return _hardwares.Values.FirstOrDefault(x =>
                    x.Identity.ProductId == pid &&
                    x.Identity.VendorId == vid &&
                    string.Equals(x.Identity.CompareString ?? string.Empty, compareString ?? string.Empty, StringComparison.OrdinalIgnoreCase) &&
                    (string.IsNullOrEmpty(serialNumber) || string.Equals(x.Identity.SerialNumber, serialNumber, StringComparison.OrdinalIgnoreCase)));
            }
        }

        /// <summary>
        /// Gets the handle index of an added device; -1 when it is not in the collection.
        /// </summary>
        public int GetIndex(BasicIO io)
        {
            lock (_sync)
            {
                var hardware = _hardwares.Values.FirstOrDefault(x => ReferenceEquals(x.IO, io));
                return hardware != null ? hardware.Index : -1;
            }
        }

        /// <summary>
        /// Adds the device under a new handle index and returns it.
        /// </summary>
        public HardwareInfo AddSupportHardware(HardwareInfo hardware)
        {
            if (hardware == null)
                return null;
            lock (_sync)
            {
                hardware.Index = _nextIndex++;
                _hardwares[hardware.Index] = hardware;
                return hardware;
            }
        }
    }
}

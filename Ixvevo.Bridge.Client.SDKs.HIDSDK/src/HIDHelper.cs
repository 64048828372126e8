using System;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.HIDSDK
{
    /// <summary>
    /// Opens HID devices by vendor and product id and exchanges fixed-size reports with them.
    /// A handle index above 0 names an opened device; -1 means none was found.
    /// </summary>
    public static class HIDHelper
    {
        private const int DEFAULT_TIMEOUT = 3000;

        /// <summary>
        /// Whether the caller runs on an HP platform.
        /// </summary>
        public static bool IsHP { get; set; }

        public static Task<int> OpenDeviceAsync(int pid, int vid, string compareString = "", string serialNumber = "")
        {
            return Task.Run(() =>
            {
                try
                {
                    return HidDeviceTable.Add(HidDevice.Open(pid, vid, compareString, serialNumber));
                }
                catch (Exception)
                {
                    return -1;
                }
            });
        }

        public static Task<bool> CloseDeviceAsync(int handleIndex)
        {
            return Task.FromResult(HidDeviceTable.Remove(handleIndex));
        }

        /// <summary>
        /// Reads one report of size bytes from the device; null when nothing arrives in time.
        /// </summary>
        public static async Task<byte[]> ReadMCUData(int handleIndex, byte[] cmdBytes, int size, int timeout = DEFAULT_TIMEOUT)
        {
            var device = HidDeviceTable.Get(handleIndex);
            if (device == null)
                throw new InvalidOperationException("HID device " + handleIndex + " is not open");
            return await device.ReadAsync(size, timeout).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes data to the device as one report of size bytes.
        /// </summary>
        public static async Task<bool> WriteMCUData(int handleIndex, byte[] data, int size, int timeout = DEFAULT_TIMEOUT)
        {
            var device = HidDeviceTable.Get(handleIndex);
            if (device == null)
                throw new InvalidOperationException("HID device " + handleIndex + " is not open");
            return await device.WriteAsync(data, size, timeout).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the input report whose id is in inputBuffer[0]; null when the device refuses.
        /// </summary>
        public static Task<byte[]> GetHIDInputReport(int handleIndex, byte[] inputBuffer)
        {
            var device = HidDeviceTable.Get(handleIndex);
            if (device == null)
                throw new InvalidOperationException("HID device " + handleIndex + " is not open");
            return Task.Run(() => device.GetInputReport(inputBuffer));
        }
    }
}

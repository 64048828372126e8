using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;

namespace Ixvevo.Bridge.Client.SDKs.HIDSDK
{
    /// <summary>
    /// One opened HID interface: its path, handle and report lengths.
    /// </summary>
    internal sealed class HidDevice : IDisposable
    {
        private readonly SafeFileHandle _handle;
        private readonly FileStream _stream;
        private readonly SemaphoreSlim _readLock = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);

        public string Path { get; }
        public int InputReportLength { get; }
        public int OutputReportLength { get; }

        private HidDevice(string path, SafeFileHandle handle, int inputLength, int outputLength)
        {
            Path = path;
            _handle = handle;
            InputReportLength = inputLength;
            OutputReportLength = outputLength;
            _stream = new FileStream(handle, FileAccess.ReadWrite, 0, true);
        }

        /// <summary>
        /// Opens the first present HID interface whose vendor and product ids match and whose path
        /// contains compareString (any path when it is empty) and, when given, whose serial number
        /// equals serialNumber. Returns null when none matches, and always on a system without the
        /// Windows HID API.
        /// </summary>
        public static HidDevice Open(int pid, int vid, string compareString, string serialNumber)
        {
            if (!OperatingSystem.IsWindows())
                return null;

            foreach (var path in EnumeratePaths())
            {
                if (!string.IsNullOrEmpty(compareString) &&
                    path.IndexOf(compareString, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;

                var handle = NativeMethods.CreateFile(path, NativeMethods.GENERIC_READ | NativeMethods.GENERIC_WRITE,
                    NativeMethods.FILE_SHARE_READ | NativeMethods.FILE_SHARE_WRITE, IntPtr.Zero,
                    NativeMethods.OPEN_EXISTING, NativeMethods.FILE_FLAG_OVERLAPPED, IntPtr.Zero);
                if (handle.IsInvalid)
                {
                    handle.Dispose();
                    continue;
                }

                var attributes = new NativeMethods.HIDD_ATTRIBUTES { Size = Marshal.SizeOf<NativeMethods.HIDD_ATTRIBUTES>() };
                if (!NativeMethods.HidD_GetAttributes(handle, ref attributes) ||
                    attributes.VendorID != (ushort)vid || attributes.ProductID != (ushort)pid ||
                    (!string.IsNullOrEmpty(serialNumber) && !string.Equals(GetSerialNumber(handle), serialNumber, StringComparison.OrdinalIgnoreCase)))
                {
                    handle.Dispose();
                    continue;
                }

                GetReportLengths(handle, out int inputLength, out int outputLength);
                return new HidDevice(path, handle, inputLength, outputLength);
            }

            return null;
        }

        private static IEnumerable<string> EnumeratePaths()
        {
            var paths = new List<string>();
            NativeMethods.HidD_GetHidGuid(out Guid hidGuid);
            IntPtr infoSet = NativeMethods.SetupDiGetClassDevs(ref hidGuid, IntPtr.Zero, IntPtr.Zero,
                NativeMethods.DIGCF_PRESENT | NativeMethods.DIGCF_DEVICEINTERFACE);
            if (infoSet == IntPtr.Zero || infoSet == new IntPtr(-1))
                return paths;

            try
            {
                var interfaceData = new NativeMethods.SP_DEVICE_INTERFACE_DATA { cbSize = Marshal.SizeOf<NativeMethods.SP_DEVICE_INTERFACE_DATA>() };
                for (int index = 0; NativeMethods.SetupDiEnumDeviceInterfaces(infoSet, IntPtr.Zero, ref hidGuid, index, ref interfaceData); index++)
                {
                    NativeMethods.SetupDiGetDeviceInterfaceDetail(infoSet, ref interfaceData, IntPtr.Zero, 0, out int requiredSize, IntPtr.Zero);
                    if (requiredSize <= 0)
                        continue;

                    IntPtr detail = Marshal.AllocHGlobal(requiredSize);
                    try
                    {
                        // cbSize of SP_DEVICE_INTERFACE_DETAIL_DATA_W: 8 on 64-bit, 6 on 32-bit.
                        Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 6);
                        if (NativeMethods.SetupDiGetDeviceInterfaceDetail(infoSet, ref interfaceData, detail, requiredSize, out _, IntPtr.Zero))
                            paths.Add(Marshal.PtrToStringUni(detail + 4));
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(detail);
                    }
                }
            }
            finally
            {
                NativeMethods.SetupDiDestroyDeviceInfoList(infoSet);
            }

            return paths;
        }

        private static string GetSerialNumber(SafeFileHandle handle)
        {
            var buffer = new byte[256];
            if (!NativeMethods.HidD_GetSerialNumberString(handle, buffer, buffer.Length))
                return string.Empty;
            return System.Text.Encoding.Unicode.GetString(buffer).TrimEnd('\0');
        }

        private static void GetReportLengths(SafeFileHandle handle, out int inputLength, out int outputLength)
        {
            inputLength = 0;
            outputLength = 0;
            if (!NativeMethods.HidD_GetPreparsedData(handle, out IntPtr preparsed))
                return;

            try
            {
                var caps = new NativeMethods.HIDP_CAPS();
                if (NativeMethods.HidP_GetCaps(preparsed, ref caps) == NativeMethods.HIDP_STATUS_SUCCESS)
                {
                    inputLength = caps.InputReportByteLength;
                    outputLength = caps.OutputReportByteLength;
                }
            }
            finally
            {
                NativeMethods.HidD_FreePreparsedData(preparsed);
            }
        }

        /// <summary>
        /// Writes one output report. The data is copied into a report of the device's output
        /// length (or size when the device gave none), zero-padded or cut to fit.
        /// </summary>
        public async Task<bool> WriteAsync(byte[] data, int size, int timeout)
        {
            int length = OutputReportLength > 0 ? OutputReportLength : size;
            var report = new byte[length];
            if (data != null)
                Array.Copy(data, report, Math.Min(data.Length, length));

            await _writeLock.WaitAsync().ConfigureAwait(false);
            try
            {
                using (var cts = new CancellationTokenSource(timeout))
                {
                    await _stream.WriteAsync(report, 0, report.Length, cts.Token).ConfigureAwait(false);
                    return true;
                }
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            finally
            {
                _writeLock.Release();
            }
        }

        /// <summary>
        /// Reads one input report and returns its first size bytes (byte 0 is the report id), or
        /// null when no report arrives within timeout milliseconds.
        /// </summary>
        public async Task<byte[]> ReadAsync(int size, int timeout)
        {
            int length = InputReportLength > 0 ? InputReportLength : size;
            var report = new byte[length];

            await _readLock.WaitAsync().ConfigureAwait(false);
            try
            {
                using (var cts = new CancellationTokenSource(timeout))
                {
                    int read = await _stream.ReadAsync(report, 0, report.Length, cts.Token).ConfigureAwait(false);
                    if (read <= 0)
                        return null;
                }
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            finally
            {
                _readLock.Release();
            }

            var result = new byte[size];
            Array.Copy(report, result, Math.Min(size, report.Length));
            return result;
        }

        /// <summary>
        /// Gets an input report through the control pipe; buffer[0] carries the report id.
        /// Returns null when the device refuses.
        /// </summary>
        public byte[] GetInputReport(byte[] buffer)
        {
            return NativeMethods.HidD_GetInputReport(_handle, buffer, buffer.Length) ? buffer : null;
        }

        public void Dispose()
        {
            _stream.Dispose();
            _handle.Dispose();
            _readLock.Dispose();
            _writeLock.Dispose();
        }
    }

    /// <summary>
    /// The table of opened devices. Handle indexes start at 1; -1 means no device.
    /// </summary>
    internal static class HidDeviceTable
    {
        private static readonly object _sync = new object();
        private static readonly Dictionary<int, HidDevice> _devices = new Dictionary<int, HidDevice>();
        private static int _nextIndex = 1;

        public static int Add(HidDevice device)
        {
            if (device == null)
                return -1;
            lock (_sync)
            {
                int index = _nextIndex++;
                _devices[index] = device;
                return index;
            }
        }

        public static HidDevice Get(int index)
        {
            lock (_sync)
            {
                _devices.TryGetValue(index, out var device);
                return device;
            }
        }

        public static bool Remove(int index)
        {
            HidDevice device;
            lock (_sync)
            {
                if (!_devices.TryGetValue(index, out device))
                    return false;
                _devices.Remove(index);
            }
            device.Dispose();
            return true;
        }
    }
}

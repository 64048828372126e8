/*
 * Wraps one Windows HID device, found by vendor id, product id, a device-path substring and an
 * optional serial number, with separate handles for writing and reading. Writes are plain
 * synchronous calls. Timed reads run a synchronous read on a helper thread and cancel it with
 * CancelSynchronousIo when the timeout passes. A background read thread passes every input report
 * to a static read callback and reports device loss to a static status callback. Callers stop this
 * thread before their own timed reads and restart it afterwards. The callbacks are static, so each
 * call carries the device identity to tell instances apart.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Hardware.HidMailroom.Background.HIDHelper.Enums;
using IXVEVO.Omen.Features.Hardware.HidMailroom.Background.HIDHelper.Structs;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace IXVEVO.Omen.Features.Hardware.HidMailroom.Background.HIDHelper
{
    public class HIDDevice
    {
        /// <summary>
        /// Callbacks receive the identity fields, not the instance, because one static registration
        /// serves all devices.
        /// </summary>
        public delegate void HIDReadCallback(ushort vid, ushort pid, string compareString, string serialNumber, byte[] data);
        public delegate void HIDStatusCallback(ushort vid, ushort pid, string compareString, string serialNumber, HIDStatus status);

        private ushort _vendorId;
        private ushort _productId;
        /// <summary>
        /// An empty substring matches any device path, and an empty serial number matches any
        /// serial number.
        /// </summary>
        private string _substring = string.Empty;
        private string _serialNumber = string.Empty;

        /// <summary>
        /// INVALID_HANDLE_VALUE marks a handle as not open. The device counts as open when either
        /// handle is valid.
        /// </summary>
        private IntPtr _writeHandle = Win32.INVALID_HANDLE_VALUE;
        private IntPtr _readHandle = Win32.INVALID_HANDLE_VALUE;
        /// <summary>
        /// Written into byte 0 of each buffer before a background read.
        /// </summary>
        private byte _reportId;
        private bool _isReadingFile;
        private Thread _readFileThread;
        private readonly object _readFileThreadLock = new object();
        /// <summary>
        /// Set by the background thread itself, and used by StopReadFileThread to open that thread
        /// for cancellation.
        /// </summary>
        private uint _readFileThreadId;

        private static HIDReadCallback _readCallback;
        private static HIDStatusCallback _statusCallback;

        public string FullPath { get; private set; }
        public uint ReportBufferSize { get; private set; }

        /// <summary>
        /// Null substring or serial arguments become empty strings. The defaults give a 65-byte
        /// report buffer and report id 0.
        /// </summary>
        public HIDDevice(ushort vendorId, ushort productId, string substring, string serialNumber, uint reportBufferSize = 65, byte reportId = 0)
        {
            _vendorId = vendorId;
            _productId = productId;
            _substring = substring ?? string.Empty;
            _serialNumber = serialNumber ?? string.Empty;
            ReportBufferSize = reportBufferSize;
            _reportId = reportId;
        }

        public static void RegisterCallback(HIDReadCallback readCallback, HIDStatusCallback statusCallback)
        {
            _readCallback = readCallback;
            _statusCallback = statusCallback;
        }

        public static void UnregisterCallback()
        {
            _readCallback = null;
            _statusCallback = null;
        }

        public bool IsOpened()
        {
            return _writeHandle != Win32.INVALID_HANDLE_VALUE || _readHandle != Win32.INVALID_HANDLE_VALUE;
        }

        /// <summary>
        /// Walks the present HID interfaces and keeps the first one whose attributes, path and
        /// serial number match. It returns true when at least one handle was opened.
        /// </summary>
        public bool OpenDevice()
        {
            // Closing first releases old handles and stops the reader. If the device was open,
            // this also raises DeviceClosed.
            CloseDevice();

            uint accessMode = 0x80; // FILE_ATTRIBUTE_NORMAL
            IntPtr writeHandle = Win32.INVALID_HANDLE_VALUE;
            IntPtr readHandle = Win32.INVALID_HANDLE_VALUE;
            Guid classGuid = Win32.HidClassGuid;
            IntPtr classDevs = Win32.SetupDiGetClassDevs(classGuid, null, IntPtr.Zero, DIGCF.DIGCF_PRESENT | DIGCF.DIGCF_DEVICEINTERFACE);
            if (classDevs != IntPtr.Zero)
            {
                SP_DEVICE_INTERFACE_DATA deviceInterfaceData = new SP_DEVICE_INTERFACE_DATA();
                deviceInterfaceData.Size = Marshal.SizeOf(deviceInterfaceData);
                // The loop stops at the first matching device or when enumeration reports no more
                // interfaces.
                for (int i = 0; writeHandle == Win32.INVALID_HANDLE_VALUE && readHandle == Win32.INVALID_HANDLE_VALUE && Win32.SetupDiEnumDeviceInterfaces(classDevs, IntPtr.Zero, classGuid, i, ref deviceInterfaceData); i++)
                {
                    uint outLength = 0;
                    // The first call, with no buffer, is expected to fail with
                    // ERROR_INSUFFICIENT_BUFFER and to report the needed size in outLength. Any
                    // other failure skips the interface.
                    if (!Win32.SetupDiGetDeviceInterfaceDetail(classDevs, ref deviceInterfaceData, IntPtr.Zero, 0, out outLength, IntPtr.Zero))
                    {
                        if (Win32.GetLastError() == Win32.ERROR_INSUFFICIENT_BUFFER)
                        {
                            SP_INTERFACE_DEVICE_DETAIL_DATA detailData = new SP_INTERFACE_DEVICE_DETAIL_DATA();
                            bool is64Bit = IntPtr.Size == 8;
                            // SetupAPI expects the size of the fixed header here: 8 on 64-bit, and
                            // 4 plus the character size on 32-bit (for example 6 with 2-byte
                            // characters). The conditional operator binds after the addition.
                            detailData.Size = is64Bit ? 8 : 4 + Marshal.SystemDefaultCharSize;
                            if (Win32.SetupDiGetDeviceInterfaceDetail(classDevs, ref deviceInterfaceData, ref detailData, outLength, out outLength, IntPtr.Zero))
                            {
                                this.LogInfo("[Mailroom] OpenDevice: " + detailData.DevicePath);
                                // The write handle is opened first because attribute and serial
                                // queries need an open handle.
                                writeHandle = Win32.CreateFile(detailData.DevicePath, Win32.GENERIC_WRITE, Win32.FILE_SHARE_READ | Win32.FILE_SHARE_WRITE, IntPtr.Zero, Win32.OPEN_EXISTING, accessMode, IntPtr.Zero);
                                if (writeHandle != Win32.INVALID_HANDLE_VALUE)
                                {
                                    bool deviceFound = false;
                                    HIDD_ATTRIBUTES attributes = new HIDD_ATTRIBUTES();
                                    if (Win32.HidD_GetAttributes(writeHandle, ref attributes) && attributes.VendorID == _vendorId && attributes.ProductID == _productId && detailData.DevicePath.Contains(_substring))
                                    {
                                        // Reads the serial number into a 127-character buffer. It
                                        // is compared only when a serial number was requested.
                                        StringBuilder serialNumber = new StringBuilder(127);
                                        Win32.HidD_GetSerialNumberString(writeHandle, serialNumber, serialNumber.Capacity);
                                        if (string.IsNullOrEmpty(_serialNumber) || _serialNumber == serialNumber.ToString())
                                        {
                                            this.LogInfo("[Mailroom] OpenDevice: Device found!");
                                            deviceFound = true;
                                            FullPath = detailData.DevicePath;
                                            // If this open fails, the device still counts as
                                            // opened, with only a write handle.
                                            readHandle = Win32.CreateFile(detailData.DevicePath, Win32.GENERIC_READ, Win32.FILE_SHARE_READ | Win32.FILE_SHARE_WRITE, IntPtr.Zero, Win32.OPEN_EXISTING, accessMode, IntPtr.Zero);
                                        }
                                    }
                                    // A non-matching device's handle is closed and reset, so the
                                    // loop condition lets enumeration continue.
                                    if (!deviceFound)
                                    {
                                        Win32.CloseHandle(writeHandle);
                                        writeHandle = Win32.INVALID_HANDLE_VALUE;
                                    }
                                }
                            }
                        }
                    }
                }
                Win32.SetupDiDestroyDeviceInfoList(classDevs);
            }

            // On failure the fields keep the invalid values set by CloseDevice.
            if (writeHandle != Win32.INVALID_HANDLE_VALUE || readHandle != Win32.INVALID_HANDLE_VALUE)
            {
                _writeHandle = writeHandle;
                _readHandle = readHandle;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops the reader without joining, so CloseDevice can run on the read thread itself, for
        /// example from a device-lost callback. The status callback fires only if a handle was
        /// open.
        /// </summary>
        public void CloseDevice()
        {
            StopReadFileThread(false);
            if (_writeHandle != Win32.INVALID_HANDLE_VALUE || _readHandle != Win32.INVALID_HANDLE_VALUE)
            {
                if (_writeHandle != Win32.INVALID_HANDLE_VALUE)
                {
                    Win32.CloseHandle(_writeHandle);
                    _writeHandle = Win32.INVALID_HANDLE_VALUE;
                }
                if (_readHandle != Win32.INVALID_HANDLE_VALUE)
                {
                    Win32.CloseHandle(_readHandle);
                    _readHandle = Win32.INVALID_HANDLE_VALUE;
                }

                // Call to make sure the mailroom service release all hid resources.
                if (_statusCallback != null)
                {
                    _statusCallback(_vendorId, _productId, _substring, _serialNumber, HIDStatus.HIDStatusDeviceClosed);
                }
            }
        }

        /// <summary>
        /// Returns false when there is no write handle or the write call fails. The written byte
        /// count is not checked.
        /// </summary>
        public bool WriteDevice(byte[] command)
        {
            bool success = false;

            if (_writeHandle != Win32.INVALID_HANDLE_VALUE)
            {
                uint bytesWritten = 0;
                if (Win32.WriteFileSync(_writeHandle, command, (uint)command.Length, out bytesWritten, IntPtr.Zero))
                {
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Fills report in place and returns false on failure or when timeout (in milliseconds)
        /// passes first. A new thread and event are created for every call.
        /// </summary>
        public bool ReadDevice(byte[] report, double timeout)
        {
            bool bRet = false;

            if (_readHandle != Win32.INVALID_HANDLE_VALUE)
            {

                uint dwNumberOfBytesRead = 0;
                uint threadId = 0;
                AutoResetEvent readEvent = new AutoResetEvent(false);
                Thread readThread = new Thread(() =>
                {
                    threadId = Win32.GetCurrentThreadId();
                    if (Win32.ReadFileSync(_readHandle, report, (uint)report.Length, out dwNumberOfBytesRead, IntPtr.Zero))
                    {
                        bRet = true;
                    }
                    readEvent.Set();
                });
                readThread.Start();

                readEvent.WaitOne(TimeSpan.FromMilliseconds(timeout));

                // A live thread means the read is still pending after the timeout. Cancelling its
                // synchronous I/O lets the thread finish, and the result stays false unless the
                // read completed in the meantime.
                if (readThread.IsAlive)
                {
                    IntPtr threadHandle = Win32.OpenThread(Win32.GENERIC_WRITE, false, threadId);
                    if (threadHandle != IntPtr.Zero)
                    {
                        Win32.CancelSynchronousIo(threadHandle);
                        Win32.CloseHandle(threadHandle);
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Does nothing without a read handle, and never starts a second reader while one is alive.
        /// The lock keeps this from racing StopReadFileThread.
        /// </summary>
        public void StartReadFileThread()
        {
            lock (_readFileThreadLock)
            {
                if (_readHandle != Win32.INVALID_HANDLE_VALUE)
                {
                    if (_readFileThread == null || !_readFileThread.IsAlive)
                    {
                        _isReadingFile = true;

                        _readFileThread = new Thread(ReadFileThread);
                        _readFileThread.Start(this);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when no reader was alive, for example on the first batch after opening. It
        /// returns true when join is false, and otherwise returns the result of a 2000 ms join.
        /// </summary>
        public bool StopReadFileThread(bool join = true)
        {
            bool joinResult = false;

            lock (_readFileThreadLock)
            {
                if (_readFileThread != null && _readFileThread.IsAlive)
                {
                    joinResult = true;
                    _isReadingFile = false;
                    // The cancel is retried every millisecond until it succeeds or reports that no
                    // synchronous I/O is pending. Either result ends the loop.
                    while (_readFileThread.IsAlive)
                    {
                        uint lastError = 0;
                        IntPtr threadHandle = Win32.OpenThread(Win32.GENERIC_WRITE, false, _readFileThreadId);
                        if (threadHandle != IntPtr.Zero)
                        {
                            Win32.CancelSynchronousIo(threadHandle);
                            lastError = Win32.GetLastError();
                            Win32.CloseHandle(threadHandle);
                        }
                        if (lastError == 0 || lastError == Win32.ERROR_NOT_FOUND)
                        {
                            break;
                        }
                        Thread.Sleep(1);
                    }
                    // The join is skipped on the read thread itself, which cannot wait for its own
                    // end.
                    if (join && _readFileThread != Thread.CurrentThread)
                    {
                        joinResult = _readFileThread.Join(2000);
                    }
                }
            }

            return joinResult;
        }

        /// <summary>
        /// Receives this instance as its start argument and reads until _isReadingFile is cleared
        /// or a read fails.
        /// </summary>
        private void ReadFileThread(object data)
        {
            HIDDevice device = (HIDDevice)data;
            device._readFileThreadId = Win32.GetCurrentThreadId();
            while (device._isReadingFile)
            {
                // A fresh buffer for each read, so a callback that keeps the array is not
                // overwritten by the next report.
                byte[] report = new byte[device.ReportBufferSize];
                report[0] = device._reportId;
                uint dwNumberOfBytesRead = 0;
                if (!Win32.ReadFileSync(device._readHandle, report, (uint)report.Length, out dwNumberOfBytesRead, IntPtr.Zero))
                {
                    // A failure while reading is still wanted means the device failed, not that a
                    // stop was requested, so device loss is reported.
                    if (device._isReadingFile && _statusCallback != null)
                    {
                        _statusCallback(device._vendorId, device._productId, device._substring, device._serialNumber, HIDStatus.HIDStatusDeviceLost);
                    }
                    break;
                }

                // The read finished, but a stop was requested meanwhile, so the report is
                // discarded.
                if (!device._isReadingFile)
                {
                    this.LogInfo("[Mailroom] ReadFileThread: Canceled by user");
                    break;
                }

                if (_readCallback != null)
                {
                    _readCallback(device._vendorId, device._productId, device._substring, device._serialNumber, report);
                }
            }
        }
    }
}

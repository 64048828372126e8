/*
 * Wraps one Windows HID device, chosen by vendor id, product id and a substring of its interface
 * path, which is found through SetupAPI enumeration and opened with separate write and read
 * handles. Writes are synchronous, and ReadDevice reads one reply with a timeout by running the
 * blocking read on a helper thread and cancelling it if needed. A background reader thread instead
 * passes every report to the static read callback and raises the static status callback with
 * DeviceLost when a read fails. CloseDevice raises DeviceClosed. Both read paths share one read
 * handle, and Entry stops the reader before a command batch and restarts it afterward.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using IXVEVO.Omen.Background.HidMailroomBg.HIDHelper.Enums;
using IXVEVO.Omen.Background.HidMailroomBg.HIDHelper.Structs;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Background.HidMailroomBg.HIDHelper
{
    public class HIDDevice
    {
        /// <summary>
        /// Both callbacks identify the device by vendor id, product id and the substring given to
        /// the constructor.
        /// </summary>
        public delegate void HIDReadCallback(ushort vid, ushort pid, string compareString, byte[] data);
        public delegate void HIDStatusCallback(ushort vid, ushort pid, string compareString, HIDStatus status);

        /// <summary>
        /// Required part of the device interface path; a null argument is stored as empty because
        /// String.Contains throws on null.
        /// </summary>
        string _substring = string.Empty;

        ushort _vendorId;
        ushort _productId;
        IntPtr _writeHandle = Win32.INVALID_HANDLE_VALUE;
        IntPtr _readHandle = Win32.INVALID_HANDLE_VALUE;
        byte _reportId;

        /// <summary>
        /// Loop flag for the background reader, written under _readFileThreadLock by start and
        /// stop. Clearing it before cancelling a read lets the reader tell a stop from a lost
        /// device.
        /// </summary>
        bool _isReadingFile;
        Thread _readFileThread;
        /// <summary>
        /// Native id of the reader thread, set by that thread when it starts; StopReadFileThread
        /// needs it to cancel the blocking read.
        /// </summary>
        uint _readFileThreadId;
        object _readFileThreadLock = new object();

        /// <summary>
        /// Static, so one pair of callbacks serves every instance; RegisterCallback replaces them
        /// and UnregisterCallback clears them.
        /// </summary>
        private static HIDReadCallback _readCallback;
        private static HIDStatusCallback _statusCallback;

        public string FullPath { get; private set; }
        public uint ReportBufferSize { get; private set; }

        /// <summary>
        /// Only stores settings, and no handle is opened until OpenDevice. reportBufferSize sets
        /// the size of every read buffer, and reportId is written to byte 0 of each background read
        /// buffer.
        /// </summary>
        public HIDDevice(ushort vendorId, ushort productId, string substring, uint reportBufferSize = 65, byte reportId = 0)
        {
            _vendorId = vendorId;
            _productId = productId;
            _substring = substring == null ? string.Empty : substring;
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
        /// Closes any earlier handles, then walks the present HID device interfaces. For each one
        /// it opens a write handle and reads the vendor and product ids. The first interface whose
        /// ids match and whose path contains the substring is kept and also gets a read handle.
        /// Returns true if either handle was opened.
        /// </summary>
        public bool OpenDevice()
        {
            CloseDevice();
            uint dwShareMode = Win32.FILE_SHARE_READ | Win32.FILE_SHARE_WRITE;
            uint dwFlagsAndAttributes = 128;    // FILE_ATTRIBUTE_NORMAL
            IntPtr hWriteDevice = Win32.INVALID_HANDLE_VALUE;
            IntPtr hReadDevice = Win32.INVALID_HANDLE_VALUE;
            var guidHID = Win32.HidClassGuid;
            var hDevInfoSet = Win32.SetupDiGetClassDevs(guidHID, null, IntPtr.Zero, DIGCF.DIGCF_PRESENT | DIGCF.DIGCF_DEVICEINTERFACE);
            if (hDevInfoSet != IntPtr.Zero)
            {
                SP_DEVICE_INTERFACE_DATA did = new SP_DEVICE_INTERFACE_DATA();
                did.Size = Marshal.SizeOf(did);
                // The loop ends once a match leaves hWriteDevice valid, or when enumeration runs
                // out.
                for (int index = 0; hWriteDevice == Win32.INVALID_HANDLE_VALUE && hReadDevice == Win32.INVALID_HANDLE_VALUE; index++)
                {
                    if (Win32.SetupDiEnumDeviceInterfaces(hDevInfoSet, IntPtr.Zero, guidHID, index, ref did) == false)
                    {
                        // No more devices in the HID class or an unrecoverable error here.
                        break;
                    }

                    // The first call, made with no buffer, only reports the needed size; the
                    // detail is fetched only when that call fails with ERROR_INSUFFICIENT_BUFFER.
                    uint dwRequiredSize = 0;
                    // Determine the required buffer size for the DeviceInterfaceDetailData structure.
                    if (!Win32.SetupDiGetDeviceInterfaceDetail(hDevInfoSet, ref did, IntPtr.Zero, 0, out dwRequiredSize, IntPtr.Zero) &&
                       (Win32.GetLastError() == Win32.ERROR_INSUFFICIENT_BUFFER))
                    {
                        SP_INTERFACE_DEVICE_DETAIL_DATA didd = new SP_INTERFACE_DEVICE_DETAIL_DATA();
                        // Size of the SP_DEVICE_INTERFACE_DETAIL_DATA structure
                        // (4+SystemDefaultCharSize) works for all except 64-bit Windows where the structure size
                        // is considered to be 8. This is independent of whether the operating system and target
                        // CPU are 64 bit. The target CPU is determined by the bitness of the executing assembly.
                        bool is64Bit = (IntPtr.Size == 8);   //bitness of the process that is running the CLR
                        didd.Size = is64Bit ? 8 : (4 + Marshal.SystemDefaultCharSize);
                        // Retrieve the information from Plug and Play.
                        if (Win32.SetupDiGetDeviceInterfaceDetail(hDevInfoSet, ref did, ref didd, dwRequiredSize, out dwRequiredSize, IntPtr.Zero))
                        {
                            this.LogInfo($"[Mailroom] OpenDevice: {didd.DevicePath}");
                            hWriteDevice = Win32.CreateFile(didd.DevicePath, Win32.GENERIC_WRITE, dwShareMode, IntPtr.Zero, Win32.OPEN_EXISTING, dwFlagsAndAttributes, IntPtr.Zero);
                            if (hWriteDevice != Win32.INVALID_HANDLE_VALUE)
                            {
                                bool found = false;
                                HIDD_ATTRIBUTES attributes = new HIDD_ATTRIBUTES();
                                if (Win32.HidD_GetAttributes(hWriteDevice, ref attributes))
                                {
                                    if (attributes.VendorID == _vendorId && attributes.ProductID == _productId && didd.DevicePath.Contains(_substring))
                                    {
                                        this.LogInfo($"[Mailroom] OpenDevice: Device found!");
                                        found = true;
                                        FullPath = didd.DevicePath;
                                        hReadDevice = Win32.CreateFile(didd.DevicePath, Win32.GENERIC_READ, dwShareMode, IntPtr.Zero, Win32.OPEN_EXISTING, dwFlagsAndAttributes, IntPtr.Zero);
                                    }
                                }
                                // An interface that does not match, or whose attributes cannot be
                                // read, has its write handle closed so the search continues.
                                if (!found)
                                {
                                    Win32.CloseHandle(hWriteDevice);
                                    hWriteDevice = Win32.INVALID_HANDLE_VALUE;
                                }
                            }
                        }
                    }
                }
                Win32.SetupDiDestroyDeviceInfoList(hDevInfoSet);
            }

            // The read handle can fail to open after the write handle succeeded. This still counts
            // as open, and reads then return false because the read handle is invalid.
            if (hWriteDevice != Win32.INVALID_HANDLE_VALUE || hReadDevice != Win32.INVALID_HANDLE_VALUE)
            {
                _writeHandle = hWriteDevice;
                _readHandle = hReadDevice;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops the reader without waiting and closes whichever handles are open. DeviceClosed is
        /// raised only when something was open, so a second call, or the call at the start of
        /// OpenDevice on a fresh instance, raises nothing.
        /// </summary>
        public void CloseDevice()
        {
            StopReadFileThread(join: false);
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

                if (_statusCallback != null)
                {
                    _statusCallback(_vendorId, _productId, _substring, HIDStatus.HIDStatusDeviceClosed);
                }
            }
        }

        /// <summary>
        /// Writes the whole array in one synchronous call; returns false when there is no write
        /// handle or the write fails.
        /// </summary>
        public bool WriteDevice(byte[] command)
        {
            bool bRet = false;
            if (_writeHandle != Win32.INVALID_HANDLE_VALUE)
            {
                uint dwNumberOfBytesWritten = 0;
                if (Win32.WriteFileSync(_writeHandle, command, (uint)command.Length, out dwNumberOfBytesWritten, IntPtr.Zero))
                {
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Runs the blocking read on a short-lived thread and waits up to timeout ms for it. If
        /// that thread is still blocked, its synchronous I/O is cancelled through OpenThread and
        /// CancelSynchronousIo. The result is whatever the read thread had set at the check, so
        /// with a timeout of 500 on a silent device the call waits 500 ms and returns false.
        /// </summary>
        public bool ReadDevice(byte[] report, double timeout)
        {
            bool bRet = false;
            if (_readHandle != Win32.INVALID_HANDLE_VALUE)
            {
                uint dwNumberOfBytesRead = 0;
                uint threadId = 0;
                AutoResetEvent readEvent = new AutoResetEvent(false);
                Thread thread = new Thread(() =>
                {
                    threadId = Win32.GetCurrentThreadId();
                    if (Win32.ReadFileSync(_readHandle, report, (uint)report.Length, out dwNumberOfBytesRead, IntPtr.Zero))
                    {
                        bRet = true;
                    }
                    readEvent.Set();
                });
                thread.Start();
                readEvent.WaitOne(TimeSpan.FromMilliseconds(timeout));
                if (thread.IsAlive)
                {
                    IntPtr hThread = Win32.OpenThread(0x40000000, false, threadId);
                    if (hThread != IntPtr.Zero)
                    {
                        Win32.CancelSynchronousIo(hThread);
                        Win32.CloseHandle(hThread);
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Starts a reader only when a read handle exists and no reader is running; the flag is set
        /// before Start so the new thread's loop runs.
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
                        _readFileThread = new System.Threading.Thread(ReadFileThread);
                        _readFileThread.Start(this);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if a reader was running and, when join is set, it ended within 2000
        /// ms; returns false when no reader was running.
        /// </summary>
        public bool StopReadFileThread(bool join = true)
        {
            bool bRet = false;
            lock (_readFileThreadLock)
            {
                if (_readFileThread != null && _readFileThread.IsAlive)
                {
                    bRet = true;
                    _isReadingFile = false;
                    // Cancels the reader's blocking read, retrying every millisecond until
                    // CancelSynchronousIo leaves error 0 or ERROR_NOT_FOUND.
                    while (_readFileThread.IsAlive)
                    {
                        uint cancelIoStatus = 0;
                        IntPtr hThread = Win32.OpenThread(0x40000000, false, _readFileThreadId);
                        if (hThread != IntPtr.Zero)
                        {
                            Win32.CancelSynchronousIo(hThread);
                            cancelIoStatus = Win32.GetLastError();
                            Win32.CloseHandle(hThread);
                        }
                        // 1168: ERROR_NOT_FOUND
                        if (cancelIoStatus == 0 || cancelIoStatus == 1168)
                        {
                            break;
                        }
                        Thread.Sleep(1);
                    }
                    // A thread cannot join itself, so the wait is skipped when the reader thread
                    // is the caller.
                    if (join && _readFileThread != Thread.CurrentThread)
                    {
                        bRet = _readFileThread.Join(2000);
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Body of the background reader, where data is the owning instance. Each report goes into
        /// a new buffer, so the read callback may keep the array.
        /// </summary>
        void ReadFileThread(object data)
        {
            HIDDevice parent = (HIDDevice)data;
            parent._readFileThreadId = Win32.GetCurrentThreadId();
            while (parent._isReadingFile)
            {
                byte[] report = new byte[parent.ReportBufferSize];
                report[0] = parent._reportId;
                uint dwNumberOfBytesRead = 0;
                // A failed read while the flag is still set is reported as device loss; after a
                // stop it just ends the thread.
                if (!Win32.ReadFileSync(parent._readHandle, report, (uint)report.Length, out dwNumberOfBytesRead, IntPtr.Zero))
                {
                    if (parent._isReadingFile)
                    {
                        if (_statusCallback != null)
                        {
                            _statusCallback(parent._vendorId, parent._productId, parent._substring, HIDStatus.HIDStatusDeviceLost);
                        }
                    }
                    break;
                }
                // A report read just as a stop was requested is dropped.
                if (!parent._isReadingFile)
                {
                    this.LogInfo($"[Mailroom] ReadFileThread: Canceled by user");
                    break;
                }
                if (_readCallback != null)
                {
                    _readCallback(parent._vendorId, parent._productId, parent._substring, report);
                }
            }
        }
    }
}

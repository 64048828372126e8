using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common
{
    /// <summary>
    /// Talks to the device directly through HIDSDK. The device is opened on first use; when it
    /// cannot be opened every command fails and HardwareStatusChangeHandler reports
    /// DeviceOpenFailed.
    /// </summary>
    public class BasicIO_ForHidSDK : BasicIO
    {
        protected readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        protected int _handleIndex = -1;

        public BasicIO_ForHidSDK(HIDIdentity identity, IO ioInfo) : base(identity, ioInfo)
        {
        }

        protected async Task<bool> EnsureOpen()
        {
            if (_handleIndex > 0)
                return true;
            _handleIndex = await HIDHelper.OpenDeviceAsync(Identity.ProductId, Identity.VendorId, Identity.CompareString ?? string.Empty, Identity.SerialNumber ?? string.Empty);
            if (_handleIndex > 0)
                return true;
            RaiseHardwareStatusChange(IoObjectMessage.DeviceOpenFailed);
            return false;
        }

        public override async Task<bool> ExecuteCommand(IoObject io, bool checkResult = true, int timeout = DEFAULT_TIMEOUT)
        {
            if (io?.CommandList == null)
                return false;

            await _lock.WaitAsync();
            try
            {
                if (!await EnsureOpen())
                    return false;

                foreach (var command in io.CommandList)
                {
                    if (!await HIDHelper.WriteMCUData(_handleIndex, command.Raw, IOInfo.ReportSize, timeout))
                        return false;

                    if (checkResult && IsErrorReply(await ReadReply(timeout)))
                        return false;

                    if (io.CommandDelay > 0)
                        await Task.Delay(io.CommandDelay);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                _lock.Release();
            }
        }

        public override async Task<byte[]> ReadMCUData(int timeout = DEFAULT_TIMEOUT)
        {
            await _lock.WaitAsync();
            try
            {
                if (!await EnsureOpen())
                    return null;
                return await ReadReply(timeout);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Reads reports until one that is not a hardware event arrives or timeout ms pass;
        /// hardware events met on the way are raised.
        /// </summary>
        private async Task<byte[]> ReadReply(int timeout)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeout)
            {
                var report = await HIDHelper.ReadMCUData(_handleIndex, null, IOInfo.ReportSize, (int)Math.Max(1, timeout - watch.ElapsedMilliseconds));
                if (report == null)
                    return null;
                if (!IsHardwareEvent(report))
                    return report;
                RaiseAutoReply(report);
            }
            return null;
        }
    }
}

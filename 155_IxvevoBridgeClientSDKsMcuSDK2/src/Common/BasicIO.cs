using System;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common
{
    /// <summary>
    /// Carries the reports of one device. A reply whose bytes 4 and 5 are 0xEC,0xFA is the
    /// device's error reply; a report whose bytes 5 and 6 are 0xEC,0xBD is a hardware event
    /// that the device sends on its own and goes to AutoReplyMsgHandler.
    /// </summary>
    public abstract class BasicIO
    {
        protected const int DEFAULT_TIMEOUT = 2000;

        public BasicIO(HIDIdentity identity, IO ioInfo)
        {
            Identity = identity;
            IOInfo = ioInfo;
        }

        public HIDIdentity Identity { get; private set; }

        public IO IOInfo { get; private set; }

        /// <summary>Raised with the raw report of each hardware event.</summary>
        public event ReceiveMsg AutoReplyMsgHandler;

        /// <summary>Raised with an IoObjectMessage when the device is lost or cannot be opened.</summary>
        public event ReceiveMsg HardwareStatusChangeHandler;

        /// <summary>
        /// Sends every command of io in order. With checkResult, waits up to timeout ms for the
        /// reply of each command and fails on a missing or error reply; without it, the reply is
        /// left for ReadMCUData.
        /// </summary>
        public abstract Task<bool> ExecuteCommand(IoObject io, bool checkResult = true, int timeout = DEFAULT_TIMEOUT);

        /// <summary>
        /// Reads the next reply of the device; null when none arrives within timeout ms.
        /// </summary>
        public abstract Task<byte[]> ReadMCUData(int timeout = DEFAULT_TIMEOUT);

        /// <summary>
        /// Releases a device lock still held after a command, if the IO keeps one across calls.
        /// The HID IOs release their lock at the end of every call, so they have nothing left.
        /// </summary>
        public virtual void ReleaseIfMutexExist()
        {
        }

        public static bool IsErrorReply(byte[] report)
        {
            return report == null || (report.Length > 5 && report[4] == 0xEC && report[5] == 0xFA);
        }

        public static bool IsHardwareEvent(byte[] report)
        {
            return report != null && report.Length > 6 && report[5] == 0xEC && report[6] == 0xBD;
        }

        protected void RaiseAutoReply(byte[] report)
        {
            AutoReplyMsgHandler?.Invoke(this, report);
        }

        protected void RaiseHardwareStatusChange(object message)
        {
            HardwareStatusChangeHandler?.Invoke(this, message);
        }
    }
}

using System;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common
{
    /// <summary>
    /// HIDSDK IO for devices that also answer through input reports (headsets): commands go out
    /// as with BasicIO_ForHidSDK, and GetHIDInputReport writes one output report and then gets
    /// the input report whose id is in buffIn[0].
    /// </summary>
    public class BasicIO_ForHidioSDK : BasicIO_ForHidSDK
    {
        public BasicIO_ForHidioSDK(HIDIdentity identity, IO ioInfo) : base(identity, ioInfo)
        {
        }

        /// <summary>
        /// Null when the device cannot be opened, the write fails or the device refuses the read.
        /// </summary>
        public async Task<byte[]> GetHIDInputReport(byte[] buffOut, byte[] buffIn)
        {
            await _lock.WaitAsync();
            try
            {
                if (!await EnsureOpen())
                    return null;
                if (!await HIDHelper.WriteMCUData(_handleIndex, buffOut, buffOut.Length, DEFAULT_TIMEOUT))
                    return null;
                return await HIDHelper.GetHIDInputReport(_handleIndex, buffIn);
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
    }
}

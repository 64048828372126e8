using System;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;

namespace HIDSDK
{
    /// <summary>
    /// Blocking access to HID devices for non-HP platforms; shares the device table of HIDHelper.
    /// </summary>
    public class NonHP_HIDHelper
    {
        public static NonHP_HIDHelper Instance { get; } = new NonHP_HIDHelper();

        private NonHP_HIDHelper()
        {
        }

        public int OpenHIDDevice(int pid, int vid, string compareString)
        {
            return HIDHelper.OpenDeviceAsync(pid, vid, compareString).GetAwaiter().GetResult();
        }

        public bool CloseHIDDevice(int handleIndex)
        {
            return HIDHelper.CloseDeviceAsync(handleIndex).GetAwaiter().GetResult();
        }

        public byte[] ReadData(int handleIndex, int size, int timeout)
        {
            return HIDHelper.ReadMCUData(handleIndex, null, size, timeout).GetAwaiter().GetResult();
        }

        public bool WriteData(int handleIndex, byte[] data, int size, int timeout)
        {
            return HIDHelper.WriteMCUData(handleIndex, data, size, timeout).GetAwaiter().GetResult();
        }
    }
}

/*
 * Shared per-device state: the opened device, the open client pipes, and an initially signaled
 * event with a 2000 ms wait step that admits one command batch at a time.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using IXVEVO.Omen.Features.Hardware.HidMailroom.Background.HIDHelper;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;

namespace IXVEVO.Omen.Features.Hardware.HidMailroom.Background
{
    internal class HIDDeviceEx
    {
        public HIDDevice Device;
        public const double ReplyEventTimeout = 2000;
        public AutoResetEvent ReplyEvent = new AutoResetEvent(true);
        public List<NamedPipeServerStream> ClientList = new List<NamedPipeServerStream>();
    }
}

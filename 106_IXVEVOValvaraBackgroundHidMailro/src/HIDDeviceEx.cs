/*
 * Per-device record holding the open HIDDevice, the pipe clients using it, and an initially
 * signalled auto-reset event that lets one batch run at a time.
 */
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;
using IXVEVO.Omen.Background.HidMailroomBg.HIDHelper;

namespace IXVEVO.Omen.Background.HidMailroomBg
{
    internal class HIDDeviceEx
    {
        public HIDDevice Device;
        public const double ReplyEventTimeout = 2000;    // in milliseconds
        public AutoResetEvent ReplyEvent = new AutoResetEvent(true);
        public List<NamedPipeServerStream> ClientList = new List<NamedPipeServerStream>();
    }
}

using System;
using System.Threading;
using TyphonChasisLightingSDK;
using Xunit;

namespace IXVEVO.Tests.TyphonChasisLighting
{
    public class TyphonChasisFirmwareVersionTests
    {
        // No device is open under this handle, so the HID write throws as for a disconnected device.
        private const int NotOpen = -1;

        [Fact]
        public void VersionReadFromADisconnectedDeviceDoesNotBlockTheNextCommand()
        {
            // The first read fails on a thread that stays alive, so a lock it kept would still be
            // held when the next command runs on this thread.
            Exception first = null;
            var failed = new ManualResetEventSlim();
            var finish = new ManualResetEventSlim();
            var holder = new Thread(() =>
            {
                try
                {
                    TyphonChasisLightingHelper.GetFWVersionCommand(NotOpen).GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    first = e;
                }
                failed.Set();
                finish.Wait();
            });
            holder.Start();
            failed.Wait();

            try
            {
                Assert.IsType<InvalidOperationException>(first);
                // A held lock makes this call give up after 3 s with zero bytes instead of
                // reaching the device.
                Assert.Throws<InvalidOperationException>(() => TyphonChasisLightingHelper.GetFWVersionCommand(NotOpen).GetAwaiter().GetResult());
            }
            finally
            {
                finish.Set();
                holder.Join();
            }
        }
    }
}

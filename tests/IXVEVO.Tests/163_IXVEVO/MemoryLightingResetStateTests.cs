using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using IXVEVO.Omen.Background.MemoryLightingBg;
using IXVEVO.Omen.Core.Common;
using Xunit;

namespace IXVEVO.Tests.MemoryLightingBg
{
    // 163: a lighting reset that failed, or that is still running, must not stop the later ones.
    public class MemoryLightingResetStateTests
    {
        // The lighting control: counts resets; the first one fails or waits, as asked.
        private class CountingControl : MemoryLightingControl
        {
            public bool FailFirst;
            public ManualResetEventSlim HoldFirst;
            public SemaphoreSlim Started;
            public int Resets;

            public override void ResetLighting()
            {
                int n = Interlocked.Increment(ref Resets);
                Started.Release();
                if (n == 1 && FailFirst) throw new InvalidOperationException("write failed");
                if (n == 1) HoldFirst?.Wait(TimeSpan.FromSeconds(30));
            }

            public override void SetLightingOffAsync()
            {
            }
        }

        // Both are built without constructors, whose profile storage and brush converter need Windows.
        private static CountingControl NewControl()
        {
            var control = (CountingControl)RuntimeHelpers.GetUninitializedObject(typeof(CountingControl));
            control.Started = new SemaphoreSlim(0);
            return control;
        }

        private static Entry EntryWith(CountingControl control)
        {
            var entry = (Entry)RuntimeHelpers.GetUninitializedObject(typeof(Entry));
            typeof(Entry).GetField("furyControl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(entry, control);
            return entry;
        }

        private static PowerEventObject DisplayOn() => new PowerEventObject
        {
            Payload = new MsgPayload
            {
                Flags = (IntPtr)32787,
                Object = new PowerbroadcastSetting { PowerSetting = OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE, Data = 1 }
            }
        };

        [Fact]
        public void IdleResetRunsAgainAfterOneFailed()
        {
            var control = NewControl();
            control.FailFirst = true;
            var entry = EntryWith(control);

            // The user comes back (the write fails), goes idle, and comes back again.
            entry.OnPowerOptionEvent(new PowerOptionEventObject { IsKeyboardMouseTimerStart = true });
            entry.OnPowerOptionEvent(new PowerOptionEventObject { IsKeyboardMouseTimerStart = false });
            entry.OnPowerOptionEvent(new PowerOptionEventObject { IsKeyboardMouseTimerStart = true });

            Assert.Equal(2, control.Resets);
        }

        [Fact]
        public void DisplayOnResetRunsWhileTheLastOneIsStillWriting()
        {
            var control = NewControl();
            control.HoldFirst = new ManualResetEventSlim(false);
            var entry = EntryWith(control);
            try
            {
                entry.PowerEvent(DisplayOn());
                Assert.True(control.Started.Wait(TimeSpan.FromSeconds(10)));

                // The display comes on again while the first write is still running.
                entry.PowerEvent(DisplayOn());
                Assert.True(control.Started.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(2, control.Resets);
            }
            finally
            {
                control.HoldFirst.Set();
            }
        }
    }
}

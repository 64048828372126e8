using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using IXVEVO.Omen.Background.MemoryLightingBg;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.MemoryLightingModule.Models;
using Xunit;

namespace IXVEVO.Tests.MemoryLighting
{
    // 044 -> 163: a setting saved by the page reaches the background's reset over its pipe.
    public class MemoryLightingApplyTests
    {
        // The profile file both sides read and write (the real one asks Windows for the user).
        public class SharedStorage : DispatchProxy
        {
            private readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == nameof(IStorage.SetValue) && args.Length == 2) { values[(string)args[0]] = args[1]; return true; }
                if (method.Name == nameof(IStorage.GetValue) && args.Length == 1) return values.TryGetValue((string)args[0], out var value) ? value : null;
                throw new NotSupportedException(method.Name);
            }
        }

        // The lighting control whose reset records what it reads from the profile.
        private class RecordingControl : MemoryLightingControl
        {
            public static readonly BlockingCollection<string> Resets = new BlockingCollection<string>();

            public override void ResetLighting() => Resets.Add($"{GetLightingMode()} {GetLEDBrightness()}");
        }

        // Both objects are built without their constructors, whose brush converter needs WPF.
        private static T Build<T>(Type owner, string field, object value)
        {
            object built = RuntimeHelpers.GetUninitializedObject(typeof(T));
            owner.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(built, value);
            return (T)built;
        }

        [Fact]
        public void OffAndBrightnessAreAppliedByTheBackgroundReset()
        {
            IStorage storage = DispatchProxy.Create<IStorage, SharedStorage>();
            var control = Build<RecordingControl>(typeof(MemoryLightingControl), "_storage", storage);
            var entry = Build<Entry>(typeof(Entry), "furyControl", control);
            var model = Build<MemoryLightingModel>(typeof(MemoryLightingModel), "_storage", storage);

            // The server as 163's Initial builds it, started outside xunit's synchronization context.
            var server = new PipeServerV2(string.Concat(new object[2] { "IXVEVO.Omen.Background.MemoryLightingBg", Process.GetCurrentProcess().SessionId }), entry.ReceiveMsg, null, false, 3);
            var testContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            server.StartServer();
            SynchronizationContext.SetSynchronizationContext(testContext);
            try
            {
                model.SetOffData();
                Assert.True(RecordingControl.Resets.TryTake(out string reset, TimeSpan.FromSeconds(10)));
                Assert.Equal("Off Brightness_100", reset);

                model.SetLEDBrightness(LEDBrightnessLevel.Brightness_50);
                Assert.True(RecordingControl.Resets.TryTake(out reset, TimeSpan.FromSeconds(10)));
                Assert.Equal("Off Brightness_50", reset);
            }
            finally
            {
                server.Dispose();
            }
        }
    }
}

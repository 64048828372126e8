using System;
using System.IO;
using System.Reflection;
using System.Threading;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Xunit;

namespace IXVEVO.Tests.ProfilesCommon
{
    public class ProfileStorageMutexTests
    {
        // A store whose every call fails, as a full disk or a locked file would.
        public class FailingStore : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => throw new IOException("disk full");
        }

        private sealed class NoLegacy : ILegacyProfileHandler
        {
            public void Handle() { }
        }

        private sealed class PlainProfileStorage : ProfileStorage
        {
            public PlainProfileStorage(IStorage store) : base("Fan", store, new NoLegacy(), "p") { }

            protected override string UpdateSubKey(string subKey) => subKey;
        }

        [Fact]
        public void AFailedWriteReleasesTheSharedStorageMutex()
        {
            var storage = new PlainProfileStorage(DispatchProxy.Create<IStorage, FailingStore>());

            Assert.Throws<IOException>(() => storage.CreateSubKey("Mode"));

            // Another writer (here another thread) gets the mutex at once instead of waiting 200 s.
            bool acquired = false;
            var other = new Thread(() =>
            {
                using var mutex = new Mutex(false, "theOnlyOneStorageMutex");
                acquired = mutex.WaitOne(TimeSpan.FromSeconds(2));
                if (acquired)
                {
                    mutex.ReleaseMutex();
                }
            });
            other.Start();
            other.Join();
            Assert.True(acquired);
        }
    }
}

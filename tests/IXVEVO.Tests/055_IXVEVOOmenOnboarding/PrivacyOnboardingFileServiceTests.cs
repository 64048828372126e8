using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Onboarding.Privacy;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using Xunit;

namespace IXVEVO.Tests.Onboarding
{
    public class PrivacyOnboardingFileServiceTests
    {
        // The second read of the folder is the age gate factory's; it waits there until released.
        private class HeldFileInfo : IPrivacyOnboardingFileInfo
        {
            private int _reads;
            public string Folder;
            public readonly ManualResetEventSlim Entered = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Release = new ManualResetEventSlim();
            public string FileName => "privacy.json";
            public string FilePath => Path.Combine(Folder, FileName);
            public string Mutex => "core69-" + Path.GetFileName(Folder);
            public string DirectoryPath
            {
                get
                {
                    if (Interlocked.Increment(ref _reads) == 2)
                    {
                        Entered.Set();
                        Release.Wait(5000);
                    }
                    return Folder;
                }
            }
        }

        [Fact]
        public void ASecondThreadOnFirstUseGetsTheAgeGateManagerToo()
        {
            var info = new HeldFileInfo { Folder = Path.Combine(Path.GetTempPath(), "core69-privacy-" + Guid.NewGuid().ToString("N")) };
            Directory.CreateDirectory(info.Folder);
            PrivacyOnboardingFileService.PrivacyOnboardingFileInfo = info;

            try
            {
                var first = Task.Run(() => PrivacyOnboardingFileService.AgeGateFileManager);
                Assert.True(info.Entered.Wait(5000));
                var second = Task.Run(() => PrivacyOnboardingFileService.AgeGateFileManager);
                info.Release.Set();

                Assert.NotNull(second.Result);
                Assert.Same(first.Result, second.Result);
            }
            finally
            {
                info.Release.Set();
                Directory.Delete(info.Folder, true);
            }
        }
    }
}

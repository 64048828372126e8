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

        private class FolderFileInfo : IPrivacyOnboardingFileInfo
        {
            public string Folder;
            public string FileName => "privacy.json";
            public string FilePath => Path.Combine(Folder, FileName);
            public string Mutex => "issue75-" + Path.GetFileName(Folder);
            public string DirectoryPath => Folder;
        }

        // The handler keeps the file info of its first use, so this runs on whichever one that was.
        [Fact]
        public void AReadThatThrowsStillUnlocksTheFileForOtherThreads()
        {
            var info = new FolderFileInfo { Folder = Path.Combine(Path.GetTempPath(), "issue75-privacy-" + Guid.NewGuid().ToString("N")) };
            Directory.CreateDirectory(info.Folder);
            PrivacyOnboardingFileService.PrivacyOnboardingFileInfo ??= info;

            var read = new ManualResetEventSlim();
            var finish = new ManualResetEventSlim();
            var first = new Thread(() =>
            {
                try
                {
                    // Not a two-letter code, so the read throws after the lock is taken.
                    PrivacyOnboardingFileService.GetPrivacyOnboarding("X");
                }
                catch (ArgumentException)
                {
                }
                read.Set();
                finish.Wait(5000);
            });
            first.Start();

            try
            {
                Assert.True(read.Wait(5000));
                // Gets the lock and so reaches the same throwing read, instead of timing out and
                // returning an empty model.
                Assert.Throws<ArgumentException>(() => PrivacyOnboardingFileService.GetPrivacyOnboarding("X", 1000));
            }
            finally
            {
                finish.Set();
                first.Join();
                Directory.Delete(info.Folder, true);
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

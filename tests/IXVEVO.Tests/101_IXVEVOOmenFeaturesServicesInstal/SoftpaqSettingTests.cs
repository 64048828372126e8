using System;
using System.IO;
using IXVEVO.Omen.Features.Services.Install.Installer.Module.Models;
using Xunit;

namespace IXVEVO.Tests.Installer
{
    public class SoftpaqSettingTests
    {
        [Fact]
        public void EncryptedSettingFile_DecryptsBackToTheSetting()
        {
            string dir = Path.Combine(Path.GetTempPath(), "svc-softpaq-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string plain = Path.Combine(dir, "setting.json");
                string packed = Path.Combine(dir, "setting.dat");
                File.WriteAllText(plain, "{\"FileName\":\"sp1.exe\",\"FolderName\":\"sp1\",\"UseOmenFTP\":false,\"TestVersion\":\"9.1.0\",\"TestFileName\":\"sp1t.exe\"}");

                SoftpaqSetting.Encrypt(plain, packed);
                var setting = SoftpaqSetting.Decrypt(packed);

                Assert.Equal(("sp1.exe", "sp1", false, "9.1.0", "sp1t.exe"),
                    (setting.FileName, setting.FolderName, setting.UseOmenFTP, setting.TestVersion, setting.TestFileName));

                // A missing file or one without the header and gzip body gives null.
                Assert.Null(SoftpaqSetting.Decrypt(Path.Combine(dir, "missing.dat")));
                Assert.Null(SoftpaqSetting.Decrypt(plain));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}

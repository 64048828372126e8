using IXVEVO.Omen.Cryptography;
using Xunit;

namespace IXVEVO.Tests.Cryptography
{
    // CryptUtility uses only Windows Runtime APIs (CryptographicEngine, SystemIdentification), which
    // cannot run on Linux; these tests are skipped there.
    public class CryptUtilityTests
    {
        [WindowsOnlyFact]
        public void EncryptThenDecryptGivesTheOriginalText()
        {
            const string plain = "{\"MqttProcessRequest\":\"RESTART_ME\"} \u00e9\u4e2d";

            var cipher = CryptUtility.Encrypt(plain);

            Assert.NotEqual(plain, cipher);
            Assert.Equal(plain, CryptUtility.Decrypt(cipher));
        }

        [WindowsOnlyFact]
        public void DecryptOfTextThatWasNotEncryptedThrows()
        {
            Assert.ThrowsAny<System.Exception>(() => CryptUtility.Decrypt("bm90IGVuY3J5cHRlZA=="));
        }
    }
}

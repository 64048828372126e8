using System.Text;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.OAuth.Utilities;
using IXVEVO.UnifiedLogin.Utilities;
using Xunit;

namespace IXVEVO.Tests.UnifiedLogin
{
    public class UnifiedLoginTests
    {
        [Fact]
        public void Aes_RoundTrip_ReturnsPlainText_AndPadsToBlock()
        {
            var key = new byte[32];
            for (int i = 0; i < key.Length; i++) key[i] = (byte)i;
            var plain = Encoding.UTF8.GetBytes("refresh-token-value");

            var cipher = CryptUtil.EncryptAes(plain, key, null);

            Assert.Equal(32, cipher.Length);
            Assert.Equal(plain, CryptUtil.DecryptAes(cipher, key, null));
        }
    }
}

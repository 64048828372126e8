using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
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

        [Fact]
        public void IdentifyWelvavelUserId_TokenWithoutUserIdClaim_DoesNotReturnEarlierUsersId()
        {
            var handler = new JwtSecurityTokenHandler();
            string first = handler.WriteToken(new JwtSecurityToken(claims: new[] { new Claim("welvavel_user_id", "user-a") }));
            string second = handler.WriteToken(new JwtSecurityToken(claims: new[] { new Claim("user_id", "horizon-b") }));

            HttpRequestHelper.IdentifyWelvavelUserId(first, out string firstId, out _);
            bool found = HttpRequestHelper.IdentifyWelvavelUserId(second, out string secondId, out string horizonId);

            Assert.Equal("user-a", firstId);
            Assert.Equal(string.Empty, secondId);
            Assert.Equal("horizon-b", horizonId);
            Assert.False(found);
        }

        [Fact]
        public void IsLanguageSupported_StandardChineseCultureName_IsSupported()
        {
            Assert.True(new SupportedLanguages().IsLanguageSupported("zh-CN"));
        }

        [Fact]
        public void GetAvatarIdFromAvatarName_NameNotInList_ReturnsEmpty()
        {
            var list = AvatarImageMetadataListUnifiedLogin.Instance;
            list.AvatarImageMetadatas = new List<AvatarImageMetadataListUnifiedLogin.AvatarImageMetadata>
            {
                new AvatarImageMetadataListUnifiedLogin.AvatarImageMetadata { Name = "cat_160x160.png", ImageId = "7" }
            };

            Assert.Equal(string.Empty, list.getAvatarIdFromAvatarName("AvatarDefaultImage"));
        }
    }
}

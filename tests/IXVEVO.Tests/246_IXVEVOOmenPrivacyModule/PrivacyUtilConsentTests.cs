using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using IXVEVO.Omen.PrivacyModule;
using Xunit;

namespace IXVEVO.Tests.PrivacyModule
{
    /// <summary>
    /// The analytics consent the privacy screen reads from the stored choices: the first
    /// "AppAnalytics" option decides, and no such option means no consent.
    /// </summary>
    public class PrivacyUtilConsentTests
    {
        // Values of PrivacyOnboardingConfigurationOptionValue as stored: Yes = 1, No = 2.
        private static PrivacyOnboardingModel Read(string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(PrivacyOnboardingModel));
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (PrivacyOnboardingModel)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void FirstAppAnalyticsOptionDecidesConsent()
        {
            var granted = Read("{\"configurationOptions\":[{\"name\":\"Advertising\",\"value\":2},{\"name\":\"AppAnalytics\",\"value\":1},{\"name\":\"AppAnalytics\",\"value\":2}]}");
            var declined = Read("{\"configurationOptions\":[{\"name\":\"AppAnalytics\",\"value\":2},{\"name\":\"AppAnalytics\",\"value\":1}]}");
            var missing = Read("{\"configurationOptions\":[{\"name\":\"Advertising\",\"value\":1}]}");

            Assert.True(PrivacyUtil.IsGAConsentGranted(granted));
            Assert.False(PrivacyUtil.IsGAConsentGranted(declined));
            Assert.False(PrivacyUtil.IsGAConsentGranted(missing));
        }
    }
}

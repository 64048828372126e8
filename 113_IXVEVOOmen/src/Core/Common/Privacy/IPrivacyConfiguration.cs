namespace IXVEVO.Omen.Core.Common.Privacy
{
    /// <summary>
    /// The user's privacy consent. Every flag is false until the consent is complete.
    /// </summary>
    public interface IPrivacyConfiguration
    {
        string CountryCode { get; }

        bool IsComplete { get; }

        bool IsAdvertisingEnabled { get; }

        bool IsAnalyticsEnabled { get; }

        bool IsPersonalizedSuggestionsEnabled { get; }
    }
}

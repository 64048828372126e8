/*
 * Keys for the category, label, time and variable entries of a timing analytic. As with the other
 * key classes, the private constructor limits instances to these four static properties.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters {
    internal sealed class TimingAnalyticParameterKey : AbstractAnalyticParameterKey {
        private TimingAnalyticParameterKey(string key) : base(key) { }
        internal static TimingAnalyticParameterKey Category { get; } = new TimingAnalyticParameterKey("utc");
        internal static TimingAnalyticParameterKey Label { get; } = new TimingAnalyticParameterKey("utl");
        internal static TimingAnalyticParameterKey Time { get; } = new TimingAnalyticParameterKey("utt");
        internal static TimingAnalyticParameterKey Variable { get; } = new TimingAnalyticParameterKey("utv");
    }
}

/*
 * Key under which the base builder stores the analytic type; this is the only instance.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters {
    internal sealed class AnalyticParameterKey : AbstractAnalyticParameterKey {
        private AnalyticParameterKey(string key) : base(key) { }
        internal static AnalyticParameterKey Type { get; } = new AnalyticParameterKey("t");
    }
}

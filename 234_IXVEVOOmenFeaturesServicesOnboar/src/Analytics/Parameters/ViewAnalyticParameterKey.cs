/*
 * Key for the current-display entry of a view analytic; this is the class's only instance.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters {
    internal sealed class ViewAnalyticParameterKey : AbstractAnalyticParameterKey {
        private ViewAnalyticParameterKey(string key) : base(key) { }
        internal static ViewAnalyticParameterKey CurrentDisplay { get; } = new ViewAnalyticParameterKey("cd");
    }
}

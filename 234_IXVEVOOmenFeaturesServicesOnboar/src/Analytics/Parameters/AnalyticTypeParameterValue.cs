/*
 * Fixed set of analytic type values that are passed to builder constructors and stored under the
 * type key. The private constructor means only these four instances exist, so callers pick one
 * rather than passing raw text.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters {
    internal sealed class AnalyticTypeParameterValue {
        private AnalyticTypeParameterValue(string value) {
            Value = value;
        }
        internal string Value { get; }
        internal static AnalyticTypeParameterValue Event { get; } = new AnalyticTypeParameterValue("event");
        internal static AnalyticTypeParameterValue Exception { get; } = new AnalyticTypeParameterValue("exception");
        internal static AnalyticTypeParameterValue ScreenView { get; } = new AnalyticTypeParameterValue("screenview");
        internal static AnalyticTypeParameterValue Timing { get; } = new AnalyticTypeParameterValue("timing");
    }
}

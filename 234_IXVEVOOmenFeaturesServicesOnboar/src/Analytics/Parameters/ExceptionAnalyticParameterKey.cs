/*
 * Keys for the exception builder's description and fatal-flag entries; the private constructor
 * keeps these two as the only instances.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters {
    internal sealed class ExceptionAnalyticParameterKey : AbstractAnalyticParameterKey {
        private ExceptionAnalyticParameterKey(string key) : base(key) { }
        internal static ExceptionAnalyticParameterKey Description { get; } = new ExceptionAnalyticParameterKey("exd");
        internal static ExceptionAnalyticParameterKey IsFatal { get; } = new ExceptionAnalyticParameterKey("exf");
    }
}

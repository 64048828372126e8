/*
 * Base for the parameter keys; it wraps the key text that builders use in their dictionaries.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters {
    public abstract class AbstractAnalyticParameterKey {
        internal string Key { get; }
        protected AbstractAnalyticParameterKey(string key) {
            Key = key;
        }
    }
}

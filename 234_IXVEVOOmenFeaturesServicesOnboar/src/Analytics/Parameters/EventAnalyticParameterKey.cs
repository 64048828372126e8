/*
 * Keys for the event builder's action, category, label and value entries. Each key is a single
 * shared instance created privately, so all event builders store their entries under the same key
 * text.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters {
    internal sealed class EventAnalyticParameterKey : AbstractAnalyticParameterKey {
        private EventAnalyticParameterKey(string key) : base(key) { }
        internal static EventAnalyticParameterKey Action { get; } = new EventAnalyticParameterKey("ea");
        internal static EventAnalyticParameterKey Category { get; } = new EventAnalyticParameterKey("ec");
        internal static EventAnalyticParameterKey Label { get; } = new EventAnalyticParameterKey("el");
        internal static EventAnalyticParameterKey Value { get; } = new EventAnalyticParameterKey("ev");
    }
}

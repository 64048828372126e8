namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics {
    /// <summary>
    /// Builds an event payload field by field.
    /// </summary>
    internal interface IEventAnalyticBuilder : IAnalyticBuilder {
        IEventAnalyticBuilder UseAction(string action);
        IEventAnalyticBuilder UseCategory(string category);
        IEventAnalyticBuilder UseLabel(string label);
        IEventAnalyticBuilder UseValue(long value);
    }
}

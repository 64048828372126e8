namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics {
    /// <summary>
    /// Builds an exception payload.
    /// </summary>
    internal interface IExceptionAnalyticBuilder : IAnalyticBuilder {
    }
}

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics {
    /// <summary>
    /// A builder of one analytics payload.
    /// </summary>
    internal interface IAnalyticBuilder {
    }
}

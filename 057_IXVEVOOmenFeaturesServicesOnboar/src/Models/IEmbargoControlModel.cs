namespace IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Models
{
    /// <summary>
    /// Model the embargo view model is built with; EmbargoModule registers EmbargoControlModel for it.
    /// </summary>
    public interface IEmbargoControlModel
    {
    }
}

/*
 * Stateless model handed to the view model through IEmbargoControlModel.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Models
{
    public class EmbargoControlModel : IEmbargoControlModel
    {
        public EmbargoControlModel()
        {
        }
    }
}

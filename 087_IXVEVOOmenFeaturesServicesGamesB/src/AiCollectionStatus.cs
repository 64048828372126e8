/*
 * Outcome of a collection attempt: success, or one of two named failures.
 */
namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public enum AiCollectionStatus
    {
        Success = 0,
        NotEnoughDuration = 1,
        OverlayHelperNotRunning = 2
    }
}

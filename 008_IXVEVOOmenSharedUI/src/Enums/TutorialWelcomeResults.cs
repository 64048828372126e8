/*
 * Welcome dialog outcomes; NoWelcome and InvalidInput mean it was never shown.
 */
namespace IXVEVO.Omen.Shared.UI.Enums
{
    public enum TutorialWelcomeResults
    {
        Close,
        Next,
        Skip,
        NoWelcome,
        InvalidInput
    }
}

/*
 * Lists three login modal kinds: error, sign-out and avatar choice.
 */
namespace IXVEVO.Omen.Features.Services.Login.Modal.Utilities
{
    public enum LoginModalEnum
    {
        ErrorModal,
        SignOutModal,
        ChooseAvatarModal
    }
}

/*
 * Names the about-menu entries; they are the keys of each menu item in SupportEventArgs.AboutList.
 */
namespace IXVEVO.Omen.Features.Services.Supports.Module.Enums
{
    public enum AboutEnum
    {
        ShowReleaseNote,
        SendFeedback,
        Privacy,
        ContactHPSupport,
    }
}

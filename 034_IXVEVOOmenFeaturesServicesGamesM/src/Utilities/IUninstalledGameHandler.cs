/*
 * Exposes one settable flag, IsPlatformDataDirty, that any holder can read and write.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    public interface IUninstalledGameHandler
    {
        bool IsPlatformDataDirty { get; set; }
    }
}

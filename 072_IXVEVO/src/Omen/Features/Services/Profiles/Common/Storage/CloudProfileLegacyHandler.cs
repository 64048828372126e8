/*
 * Legacy profile handler whose Handle does nothing, so no migration runs.
 */
namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    public class CloudProfileLegacyHandler : ILegacyProfileHandler
    {
        public void Handle()
        {
        }
    }
}

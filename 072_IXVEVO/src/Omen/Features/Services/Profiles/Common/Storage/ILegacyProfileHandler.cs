namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    public interface ILegacyProfileHandler
    {
        void Handle();
    }
}

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    public interface IProfileStorageUtility
    {
        string GetUserIdNotStatic();
    }
}

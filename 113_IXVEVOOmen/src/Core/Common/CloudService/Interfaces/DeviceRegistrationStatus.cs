namespace IXVEVO.Omen.Core.Common.CloudService.Interfaces
{
    public enum DeviceRegistrationStatus
    {
        Fail,
        Success,
        AlreadyRegistered,
        NoToken,
        Registered_AwaitingTopicResolution,
        FullyRegistered
    }
}

namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum FriendsListStatusEnum
    {
        Online,
        Away,
        PlayingGame,
        InOasisParty,
        PlayingGameInOasisParty,
        Offline,
        NotAFriend,
        SocialContact,
        SocialContactSuccess,
        SocialContactFail,
        SocialContactFailure
    }
}

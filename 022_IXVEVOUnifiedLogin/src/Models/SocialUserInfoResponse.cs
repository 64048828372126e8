/*
 * Carries one user's social profile as plain strings: id, gamer handle, avatar name, both privacy
 * settings, and the user and relation states.
 */
namespace IXVEVO.UnifiedLogin.Models
{
    public class SocialUserInfoResponse
    {
        public string SearchPrivacy { get; set; }
        public string GameInformationPrivacy { get; set; }
        public string UserId { get; set; }
        public string GamerHandle { get; set; }
        public string AvatarName { get; set; }
        public string UserState { get; set; }
        public string RelationState { get; set; }
    }
}

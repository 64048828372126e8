/*
 * Settable holder for a signed-in user's identity: ids, names, alias, identity provider, gamer
 * handle, avatar details and a sync marker kept as a string.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public class OCCAuthData
    {
        public OCCAuthData()
        {
        }

        public string UserId { get; set; }
        public string HorizonUserId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string AliasName { get; set; }

        public string IdentityProvider { get; set; }
        public string GamerHandle { get; set; }
        public string LoginInfoInSync { get; set; }

        public string AvatarName { get; set; }

        public string AvatarId { get; set; }
    }

}

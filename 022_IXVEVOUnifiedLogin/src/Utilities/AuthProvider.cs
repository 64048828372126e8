/*
 * Holds the signed-in user's tokens and profile data for building authorization headers, and keeps
 * the avatar metadata used to map avatar names to image ids. AuthProvider stores everything in
 * static fields, so every instance, including ones made with the parameterless constructor, reads
 * and writes one shared session. Its token constructor replaces that session's tokens and, when
 * asked, hands them to AppSettingsHelper.SetSessionTokens to be stored.
 * AvatarImageMetadataListUnifiedLogin is a process-wide list that the two lookup methods search,
 * and BasicAuthorizationProvider is a separate per-instance token holder with an optional scheme
 * prefix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;
using IXVEVO.UnifiedLogin.OAuth.Utilities;
using Newtonsoft.Json;
using IXVEVO.UnifiedLogin.Utilities;
using System.Diagnostics;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class AuthProvider : IAuthorizationProvider
    {
        /// <summary>
        /// Static, so a token set through one AuthProvider is what GetToken and GetAuthHeader
        /// return on every other instance.
        /// </summary>
        private static SecureString _accesToken { get; set; }

        private static string _userId { get; set; }

        private static string _userName { get; set; }

        private static string _firstName { get; set; }

        private static string _aliasName { get; set; }

        private static string _identityProvider { get; set; }

        private static string _gamerHandle { get; set; }

        private static SecureString _refreshToken { get; set; }

        private static ReaderWriterLockSlim _readWriteLock = new ReaderWriterLockSlim();

        /// <summary>
        /// One helper shared by all AuthProvider instances; the token constructor persists through
        /// it when save is true.
        /// </summary>
        private static AppSettingsHelper _appSettingsHelper = new AppSettingsHelper();
        /// <summary>
        /// Setting this swaps the static helper for every instance, so a substitute set here is
        /// used by every later constructor call with save set to true.
        /// </summary>
        public AppSettingsHelper AppSettingsHelperObject
        {
            get
            {
                return _appSettingsHelper;
            }
            set
            {
                _appSettingsHelper = value;
            }
        }

        /// <summary>
        /// Unique Id of authenticated user
        /// </summary>
        public string UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                _userId = value;
            }
        }

        /// <summary>
        /// User name authenticated
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        /// <summary>
        /// First Name of the User
        /// </summary>
        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                _firstName = value;
            }
        }

        /// <summary>
        /// Alias Name of the user
        /// </summary>
        public string AliasName
        {
            get
            {
                return _aliasName;
            }
            set
            {
                _aliasName = value;
            }
        }

        /// <summary>
        /// Identity provider of the authenticated User
        /// </summary>
        public string IdentityProvider
        {
            get
            {
                return _identityProvider;
            }
            set
            {
                _identityProvider = value;
            }
        }

        /// <summary>
        /// Gamer Handle/Alias of the Authenticated User
        /// </summary>
        public string GamerHandle
        {
            get
            {
                return _gamerHandle;
            }
            set
            {
                _gamerHandle = value;
            }
        }
        private static string _avatarId { get; set; }

        private static string _avatarName { get; set; }

        /// <summary>
        /// Avatar ID
        /// </summary>
        public string AvatarId
        {
            get
            {
                return _avatarId;
            }
            set
            {
                _avatarId = value;
            }
        }


        /// <summary>
        /// Avatar Name
        /// </summary>
        public string AvatarName
        {
            get
            {
                return _avatarName;
            }
            set
            {
                _avatarName = value;
            }
        }

        /// <summary>
        /// Creates no state of its own; the instance exposes whatever the static fields already
        /// hold from an earlier token constructor call.
        /// </summary>
        public AuthProvider()
        {
        }

        /// <summary>
        /// tokenType is accepted but not read below; only the access and refresh tokens are kept.
        /// </summary>
        public AuthProvider(string accessToken, string tokenType, string refreshToken, bool save = false)
        {
            var store = new CommonStore();

            // Frame 1 is the caller of this constructor, so the log names the method that created
            // the provider.
            Log.Info($"AuthProvider stack: {new StackFrame(1, true).GetMethod().Name}, save:{save}");

            // Token presence is logged only off the production stack; on production just a bare
            // call marker is written.
            if (!store.IsProdStack)
            {
                Log.Info("AuthProvider, refTok present:" + !string.IsNullOrEmpty(refreshToken) + ", accessTok present:" + !string.IsNullOrEmpty(accessToken));
            }
            else
            {
                Log.Info("AuthProvider, called");
            }

            // The access token is replaced on every call, even when the new value is null or
            // empty, which makes HasToken report whatever this call passed in.
            _accesToken = CryptUtil.ConvertStringToSecureString(accessToken);

            // An empty refresh token leaves the previously stored one in place, so a call with
            // only an access token keeps the old refresh token usable.
            if (!string.IsNullOrEmpty(refreshToken)) 
            {
                _refreshToken = CryptUtil.ConvertStringToSecureString(refreshToken);
            }

            // The in-memory token above is already replaced before this runs; SetSessionTokens may
            // still decline to store a new access token that has the same issuer and an expiry no
            // later than the stored one, and then it returns true without writing.
            if (save)
            {
                Log.Info($"AuthProvider, writing accTok and refreshTok to pubcache.save:{save}");
                _appSettingsHelper.SetSessionTokens(accessToken, refreshToken);
            }
        }

        /// <summary>
        /// Always uses the Bearer scheme, e.g. stored token "abc" gives "Bearer abc".
        /// </summary>
        public string GetAuthHeader()
        {
            return "Bearer " + CryptUtil.ConvertToUnsecureString(_accesToken);
        }

        public string GetToken()
        {
            return CryptUtil.ConvertToUnsecureString(_accesToken);
        }

        /// <summary>
        /// Returns the last non-empty refresh token given to the token constructor, since empty
        /// ones never overwrite it.
        /// </summary>
        public string GetRefreshToken()
        {
            return CryptUtil.ConvertToUnsecureString(_refreshToken);
        }

        /// <summary>
        /// check if user is authenticated
        /// </summary>
        public bool IsAuthenticated
        {
            // Based on UserId alone, not on the token, so a provider can hold a token yet report
            // not authenticated until UserId is set.
            get
            {
                return !string.IsNullOrEmpty(UserId);
            }
        }

        /// <summary>
        /// check if token is available.
        /// </summary>
        public bool HasToken
        {
            get
            {
                // False both when the token was cleared to null and when an empty string was
                // converted, since the length check covers the second case.
                return _accesToken != null && _accesToken.Length > 0 ? true : false;
            }
        }

        /// <summary>
        /// Clears only the access token, user id, user name and identity provider; the refresh
        /// token, first name, alias, gamer handle and avatar fields keep their values.
        /// </summary>
        public void ClearData()
        {
            _accesToken = null;
            _userId = null;
            _userName = null;
            _identityProvider = null;
        }
    }

    /// <summary>
    /// Maps a metadata category key to its resource string by exact, case-sensitive match.
    /// </summary>
    class AvatarFilterNameConverter
    {
        public static string Convert(string metaDataCategory)
        {
            switch (metaDataCategory)
            {
                case "ActionAdventure":
                    return Properties.Resources.Filter_Action_Adventure;
                case "BattleRoyale":
                    return Properties.Resources.Filter_Battle_Royale;
                case "Creatures":
                    return Properties.Resources.Filter_Creatures;
                case "Family":
                    return Properties.Resources.Filter_Family;
                case "Fighting":
                    return Properties.Resources.Filter_Fighting;
                case "Horror":
                    return Properties.Resources.Filter_Horror;
                case "Items":
                    return Properties.Resources.Filter_Items;
                case "Miscellaneous":
                    return Properties.Resources.Filter_Miscellaneous;
                case "MOBA":
                    return Properties.Resources.Filter_MOBA;
                case "Pattern":
                    return Properties.Resources.Filter_Pattern;
                case "Racing":
                    return Properties.Resources.Filter_Racing;
                case "Retro":
                    return Properties.Resources.Filter_Retro;
                case "RPG":
                    return Properties.Resources.Filter_RPG;
                case "Shooter":
                    return Properties.Resources.Filter_Shooter;
                case "Simple":
                    return Properties.Resources.Filter_Simple;
                case "Simulator":
                    return Properties.Resources.Filter_Simulator;
                case "Sports":
                    return Properties.Resources.Filter_Sports;
                case "Survival":
                    return Properties.Resources.Filter_Survival;
                // The key is "Scifi" with a lowercase f, so "SciFi" falls through to the default
                // and yields an empty string.
                case "Scifi":
                    return Properties.Resources.Filter_SciFi;
                case "Fantasy":
                    return Properties.Resources.Filter_Fantasy;
                // Unknown or null categories give an empty string rather than throwing.
                default:
                    return "";
            }
        }
    }

    /***
     * This is a singleton class, used as a store. 
     * This class will contain the List of Image Meta Data.
     */
    public class AvatarImageMetadataListUnifiedLogin
    {
        /// <summary>
        /// A public constructor exists besides the singleton, but the lookup methods always read
        /// Instance, so a list set on a separately constructed object is never searched.
        /// </summary>
        public AvatarImageMetadataListUnifiedLogin() { }

        /// <summary>
        /// Built once in the static constructor, so Instance is non-null before any member is used.
        /// </summary>
        private static readonly AvatarImageMetadataListUnifiedLogin _instance;
        static AvatarImageMetadataListUnifiedLogin()
        {
            _instance = new AvatarImageMetadataListUnifiedLogin();
        }

        public static AvatarImageMetadataListUnifiedLogin Instance => _instance;
        /// <summary>
        /// A plain flag with no logic of its own here; callers set and read it.
        /// </summary>
        private bool _apiCallIsWaiting;

        public bool ApiCallIsWaiting
        {
            get
            {
                return _apiCallIsWaiting;
            }
            set
            {
                _apiCallIsWaiting = value;
            }
        }

        public List<AvatarImageMetadata> AvatarImageMetadatas
        {
            get; set;
        }

        /// <summary>
        /// Returns the empty string when no entry matches. A null list throws, so the list has to
        /// be loaded first.
        /// </summary>
        public virtual string getAvatarIdFromAvatarName(string avatarName)
        {
            // Matches names with ordinal equality and takes the first hit, so with two entries
            // named "Retro" the earlier entry's ImageId is returned.
            AvatarImageMetadata imageMetaData = AvatarImageMetadataListUnifiedLogin.Instance
                                                															.AvatarImageMetadatas
                                                															.Where(x => x.Name == avatarName).FirstOrDefault();
            return imageMetaData == null ? string.Empty : imageMetaData.ImageId;
        }

        /// <summary>
        /// Unlike the name lookup, the id must be present in the loaded list, or the call throws.
        /// </summary>
        public string getAvatarNameFromAvatarId(string avatarId)
        {
            /* 
            ** Since this is a singleton class , Every reference of "AvatarImageMetadataListUnifiedLogin.Instance"  and use of its property "AvatarImageMetadatas" will point only one object. So any changes done to is property will reflect in any reference from either instance.
            ** Using Linq to create a list of items whose ImageID is same as avatarId passed. From this wwe are selecting first element if it is not null.
            */
            AvatarImageMetadata imageMetaData = AvatarImageMetadataListUnifiedLogin.Instance
                                                                                   .AvatarImageMetadatas
                                                                                   .Where(x => x.ImageId == avatarId).FirstOrDefault();
            // Select Name property of first element.
            return imageMetaData.Name;
        }

        /// <summary>
        /// This class represents a data model of FriendHub Metadata.
        /// This class is really just a container for data. So, all its properties are public and no real methods exist.
        /// </summary>
        public class AvatarImageMetadata
        {
            // model's properties
            private string _imageId;
            private string _name;
            private string _category;
            private string _globalHost;
            private string _thumbnailHash;
            private string _imageHash;
            private string _sizeType;
            /// <summary>
            /// Size, dimensions and timestamps are nullable so an absent value stays null instead
            /// of becoming zero.
            /// </summary>
            private long? _sizeInMb;
            private long? _width;
            private long? _height;
            private long? _createdAt;
            private long? _updatedAt;

            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }

            public string ImageId
            {
                get
                {
                    return _imageId;
                }
                set
                {
                    _imageId = value;
                }
            }

            public string Category
            {
                get
                {
                    return _category;
                }
                set
                {
                    _category = value;
                }
            }

            public string GlobalHost
            {
                get
                {
                    return _globalHost;
                }
                set
                {
                    _globalHost = value;
                }
            }

            public string ThumbnailHash
            {
                get
                {
                    return _thumbnailHash;
                }
                set
                {
                    _thumbnailHash = value;
                }
            }

            public string ImageHash
            {
                get
                {
                    return _imageHash;
                }
                set
                {
                    _imageHash = value;
                }
            }

            public string SizeType
            {
                get
                {
                    return _sizeType;
                }
                set
                {
                    _sizeType = value;
                }
            }

            public long? SizeInMb
            {
                get
                {
                    return _sizeInMb;
                }
                set
                {
                    _sizeInMb = value;
                }
            }

            public long? Width
            {
                get
                {
                    return _width;
                }
                set
                {
                    _width = value;
                }
            }

            public long? Height
            {
                get
                {
                    return _height;
                }
                set
                {
                    _height = value;
                }
            }

            public long? CreatedAt
            {
                get
                {
                    return _createdAt;
                }
                set
                {
                    _createdAt = value;
                }
            }

            public long? UpdatedAt
            {
                get
                {
                    return _updatedAt;
                }
                set
                {
                    _updatedAt = value;
                }
            }
        }
    }

    /// <summary>
    /// Unlike AuthProvider, each instance keeps its own token, and the fields are readonly, so the
    /// token is fixed at construction.
    /// </summary>
    public class BasicAuthorizationProvider : IAuthorizationProvider
    {
        readonly SecureString _token;
        readonly string _tokenType;

        /// <summary>
        /// Converts the plain string and chains to the SecureString constructor, so both paths end
        /// with the same stored state.
        /// </summary>
        public BasicAuthorizationProvider(string token, string tokenType = "")
            : this(CryptUtil.ConvertStringToSecureString(token), tokenType)
        {

        }

        public BasicAuthorizationProvider(SecureString token, string tokenType = "")
        {
            _token = token;
            _tokenType = tokenType;
        }

        public string UserId { get; set; }
        public string UserName { get; set; }

        public string GetAuthHeader()
        {
            var token = CryptUtil.ConvertToUnsecureString(_token);
            // With no scheme the raw token is returned, e.g. "abc"; with tokenType "Basic" it
            // becomes "Basic abc".
            return string.IsNullOrEmpty(_tokenType) ? token : _tokenType + " " + token;
        }

        public string GetToken()
        {
            return CryptUtil.ConvertToUnsecureString(_token);
        }
    }
}

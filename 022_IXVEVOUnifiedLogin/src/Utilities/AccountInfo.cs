using System.Linq;
using System.Security;
using IXVEVO.UnifiedLogin.Storage;

namespace IXVEVO.UnifiedLogin.Utilities
{
    /// <summary>
    /// Represents the information for a single account
    /// </summary>
    public class AccountInfo
    {
        #region Estate

        private string _token;
        private string _refreshToken;
        private string _userId;
        private string _userName;
        private string _firstName;
        private string _lastName;
        private string _gamerHandle;
        private string _gamerHandleCount;
        private string _avatarId;
        private string _avatarName;
        private string _identityProvider;
        private string _horizonUserId;
        private string _countryResidence;
        private string _showFriendWidgetToolTip;
        private string _showFirstFriendAnimation;


        /// <summary>
        /// get/ set a account's CountryResidence
        /// </summary>
        public string CountryResidence
        {
            get
            {
                return _countryResidence;
            }
            set
            {
                _countryResidence = value;
            }
        }

        /// <summary>
        /// get/ set a account's HorizonUserId
        /// </summary>
        public string HorizonUserId
        {
            get
            {
                return _horizonUserId;
            }
            set
            {
                _horizonUserId = value;
            }
        }

        /// <summary>
        /// get/ set a account's token
        /// </summary>
        public string Token
        {
            get { return _token; }
            set { _token = value; }
        }

        /// <summary>
        /// get/ set a account's refreshToken
        /// </summary>
        public string RefreshToken
        {
            get { return _refreshToken; }
            set { _refreshToken = value; }
        }

        /// <summary>
        /// get/ set a account's UserId
        /// </summary>
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// get/ set a account's Username
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// get/ set a account's FirstName
        /// </summary>
        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        /// <summary>
        /// get/ set a account's LastName
        /// </summary>
        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        /// <summary>
        /// get/ set a account's GamerHandle
        /// </summary>
        public string GamerHandle
        {
            get { return _gamerHandle; }
            set { _gamerHandle = value; }
        }

        /// <summary>
        /// get/ set a account's GamerHandleCount
        /// </summary>
        public string GamerHandleCount
        {
            get { return _gamerHandleCount; }
            set { _gamerHandleCount = value; }
        }

        /// <summary>
        /// get/ set a account's AvatarId
        /// </summary>
        public string AvatarId
        {
            get { return _avatarId; }
            set { _avatarId = value; }
        }

        /// <summary>
        /// get/ set a account's Avatarname
        /// </summary>
        public string AvatarName
        {
            get { return _avatarName; }
            set { _avatarName = value; }
        }

        /// <summary>
        /// get/ set a account's IdentityProvider
        /// </summary>
        public string IdentityProvider
        {
            get { return _identityProvider; }
            set { _identityProvider = value; }
        }

        /// <summary>
        /// get/ set a account's ShowFriendWidgetToolTip
        /// </summary>
        public string ShowFriendWidgetToolTip
        {
            get { return _showFriendWidgetToolTip; }
            set { _showFriendWidgetToolTip = value; }
        }

        /// <summary>
        /// get/ set a account's ShowFirstFriendAnimation
        /// </summary>
        public string ShowFirstFriendAnimation
        {
            get { return _showFirstFriendAnimation; }
            set { _showFirstFriendAnimation = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Default no-parameter constructor
        /// </summary>
        public AccountInfo()
        {

        }

        /// <summary>
        /// welvavel user account information constructor
        /// </summary>
        /// <param name="token">token in case of authenticated user</param>
        /// <param name="refreshToken">refresh token in case of authenticated user</param>
        /// <param name="userID">uuid from WELVAVEL service</param>
        /// <param name="username">username from WELVAVEL service</param>
        /// <param name="firstName">firstname from WELVAVEL service</param>
        /// <param name="lastName">lastname from WELVAVEL service</param>
        /// <param name="gamerHandle">gamer handle from WELVAVEL service</param>
        /// <param name="gamerHandleCount">count of gamer handles from WELVAVEL service</param>
        /// <param name="identityProvider">identity provider from WELVAVEL service</param>
        public AccountInfo (
            string token,
            string refreshToken,
            string userID,
            string username,
            string firstName,
            string lastName,
            string gamerHandle,
            string gamerHandleCount,
            string avatarId,
            string avatarName,
            string identityProvider,
            string countryResidence,
            string showFriendWidgetToolTip,
            string showFirstFriendAnimation
        )
        {
            _token = token;
            _refreshToken = refreshToken;
            _userId = userID;
            _userName = username;
            _firstName = firstName;
            _lastName = lastName;
            _gamerHandle = gamerHandle;
            _gamerHandleCount = gamerHandleCount;
            _avatarId = avatarId;
            _avatarName = avatarName;
            _identityProvider = identityProvider;
            _countryResidence = countryResidence;
            _showFriendWidgetToolTip = showFriendWidgetToolTip;
            _showFirstFriendAnimation = showFirstFriendAnimation;
        }

        /// <summary>
        /// Copy constructor, copies all the properties above
        /// </summary>
        /// <param name="accountInfo"> accountInfo to copy the account info (All of the above) from </param>
        public AccountInfo(AccountInfo accountInfo)
        {
            this._token = accountInfo.Token;
            this._refreshToken = accountInfo.RefreshToken;
            this._userId = accountInfo.UserId;
            this._userName = accountInfo.UserName;
            this._firstName = accountInfo.FirstName;
            this._lastName = accountInfo.LastName;
            this._gamerHandle = accountInfo.GamerHandle;
            this._gamerHandleCount = accountInfo.GamerHandleCount;
            this._avatarId = accountInfo.AvatarId;
            this._avatarName = accountInfo.AvatarName;
            this._identityProvider = accountInfo.IdentityProvider;
            this._countryResidence = accountInfo.CountryResidence;
            this._showFriendWidgetToolTip = accountInfo.ShowFriendWidgetToolTip;
            this._showFirstFriendAnimation = accountInfo.ShowFirstFriendAnimation;
        }

        /// <summary>
        /// welvavel user is authenticated?
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                return !string.IsNullOrEmpty(this.UserId);
            }
        }

        #endregion
    }
}

/*
 * Keeps the signed-in user's profile fields and access and refresh tokens in static state, so
 * every instance shares the same data under one static reader-writer lock. The parameterless
 * constructor loads the access token from app settings. It loads the refresh token only when that
 * access token is non-empty, then reads each profile field from the vault. Profile setters update
 * the in-memory record and write the same value back to the vault. The token constructor replaces
 * only the two tokens, and ClearData resets tokens and profile and asks the common store to clean
 * up for logout.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    using System.Diagnostics;
    using System.Security;

    using IXVEVO.UnifiedLogin.Utilities;

    /// <summary>
    /// OCC Authentication Provider
    /// </summary>
    public class OCCAuthProvider : IAuthorizationProvider
    {
        /// <summary>
        /// Static and shared by all instances. It is created with the default no-recursion policy,
        /// so a thread already holding it cannot enter it again. Code that runs inside a locked
        /// section must not call UserId or IsAuthenticated, which take the read lock themselves.
        /// </summary>
        private static readonly System.Threading.ReaderWriterLockSlim _readWriteLock = new System.Threading.ReaderWriterLockSlim();
        /// <summary>
        /// Shared profile record behind the string properties. ClearData swaps in a new object
        /// rather than clearing fields, so holding a reference to the old record would keep stale
        /// values.
        /// </summary>
        private static OCCAuthData AuthData { get; set; } = new OCCAuthData();
        /// <summary>
        /// Null after ClearData, not empty, which is why HasToken checks for null before checking
        /// Length.
        /// </summary>
        private static SecureString AccessToken { get; set; }
        /// <summary>
        /// Reset to an empty SecureString, not null, by ClearData.
        /// </summary>
        private static SecureString RefreshToken { get; set; }
        /// <summary>
        /// Used here only by ClearData, to run its logout cleanup.
        /// </summary>
        private static readonly OCCCommonStore _store = new OCCCommonStore();
        private static readonly CryptUtil _cryptUtil = new CryptUtil();

        /// <summary>
        /// Endpoint UserId
        /// </summary>
        public string UserId
        {
            // Read lock lets many threads read profile fields at once; it waits only while a
            // setter, constructor or ClearData holds the write lock.
            get
            {
                _readWriteLock.EnterReadLock();
                try
                {
                    return AuthData.UserId;
                }
                finally
                {
                    _readWriteLock.ExitReadLock();
                }
            }
            set
            {
                // The vault write runs while the write lock is held, so a slow vault call blocks
                // readers of every profile field until it returns.
                _readWriteLock.EnterWriteLock();
                try
                {
                    // The in-memory value is set first and the vault receives the same value, null
                    // included, keeping the two in step.
                    AuthData.UserId = value;

                    // Always store a value in the vault to avoid issues when setting to null
                    OmenVault.PutInVault(OmenVault.VaultKeys.IsenUserID, AuthData.UserId);
                }
                finally
                {
                    _readWriteLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// End user UserName (usually email) UserName
        /// </summary>
        public string UserName
        {
            get
            {
                _readWriteLock.EnterReadLock();
                try
                {
                    return AuthData.UserName;
                }
                finally
                {
                    _readWriteLock.ExitReadLock();
                }
            }
            set
            {
                _readWriteLock.EnterWriteLock();
                try
                {
                    AuthData.UserName = value;

                    // Always store a value in the vault to avoid issues when setting to null
                    OmenVault.PutInVault(OmenVault.VaultKeys.IsenUserName, AuthData.UserName);
                }
                finally
                {
                    _readWriteLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// End user Avatar Id
        /// </summary>
        public string AvatarId
        {
            get
            {
                _readWriteLock.EnterReadLock();
                try
                {
                    return AuthData.AvatarId;
                }
                finally
                {
                    _readWriteLock.ExitReadLock();
                }
            }
            set
            {
                _readWriteLock.EnterWriteLock();
                try
                {
                    AuthData.AvatarId = value;

                    // Always store a value in the vault to avoid issues when setting to null
                    OmenVault.PutInVault(OmenVault.VaultKeys.AvatarId, AuthData.AvatarId);
                }
                finally
                {
                    _readWriteLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// End user Avatar Name
        /// </summary>
        public string AvatarName
        {
            get
            {
                _readWriteLock.EnterReadLock();
                try
                {
                    return AuthData.AvatarName;
                }
                finally
                {
                    _readWriteLock.ExitReadLock();
                }
            }
            set
            {
                _readWriteLock.EnterWriteLock();
                try
                {
                    AuthData.AvatarName = value;

                    // Always store a value in the vault to avoid issues when setting to null
                    OmenVault.PutInVault(OmenVault.VaultKeys.AvatarName, AuthData.AvatarName);
                }
                finally
                {
                    _readWriteLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// End user FirstName
        /// </summary>
        public string FirstName
        {
            get
            {
                _readWriteLock.EnterReadLock();
                try
                {
                    return AuthData.FirstName;
                }
                finally
                {
                    _readWriteLock.ExitReadLock();
                }
            }
            set
            {
                _readWriteLock.EnterWriteLock();
                try
                {
                    AuthData.FirstName = value;

                    // Always store a value in the vault to avoid issues when setting to null
                    OmenVault.PutInVault(OmenVault.VaultKeys.IsenFirstName, AuthData.FirstName);
                }
                finally
                {
                    _readWriteLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// End user AliasName
        /// </summary>
        public string AliasName
        {
            get
            {
                _readWriteLock.EnterReadLock();
                try
                {
                    return AuthData.AliasName;
                }
                finally
                {
                    _readWriteLock.ExitReadLock();
                }
            }
            set
            {
                _readWriteLock.EnterWriteLock();
                try
                {
                    AuthData.AliasName = value;

                    // Always store a value in the vault to avoid issues when setting to null
                    OmenVault.PutInVault(OmenVault.VaultKeys.IsenAliasName, AuthData.AliasName);
                }
                finally
                {
                    _readWriteLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// End user identity provider
        /// </summary>
        public string IdentityProvider
        {
            get
            {
                _readWriteLock.EnterReadLock();
                try
                {
                    return AuthData.IdentityProvider;
                }
                finally
                {
                    _readWriteLock.ExitReadLock();
                }
            }
            set
            {
                _readWriteLock.EnterWriteLock();
                try
                {
                    AuthData.IdentityProvider = value;

                    // Always store a value in the vault to avoid issues when setting to null
                    OmenVault.PutInVault(OmenVault.VaultKeys.IsenIdentityProvider, AuthData.IdentityProvider);
                }
                finally
                {
                    _readWriteLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// OCCAuthProvider GamerHandle
        /// </summary>
        public string GamerHandle
        {
            get
            {
                _readWriteLock.EnterReadLock();
                try
                {
                    return AuthData.GamerHandle;
                }
                finally
                {
                    _readWriteLock.ExitReadLock();
                }
            }
            set
            {
                _readWriteLock.EnterWriteLock();
                try
                {
                    AuthData.GamerHandle = value;

                    // Always store a value in the vault to avoid issues when setting to null
                    OmenVault.PutInVault(OmenVault.VaultKeys.IsenGamerHandle, AuthData.GamerHandle);
                }
                finally
                {
                    _readWriteLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Init
        /// </summary>
        public OCCAuthProvider()
        {
            // Any construction overwrites the shared tokens and profile for all existing
            // instances, because every field it sets is static.
            Init();
        }

        private void Init()
        {
            bool isCreated = false;

            // Frame 1 is the method that called Init, so the log records the caller's name rather
            // than Init.
            CoreUtilitiesLogger.LogInfo("OCCAuthProvider Init for stack: " + new StackFrame(1, true).GetMethod().Name);

            isCreated = true;
            IXVEVO.UnifiedLogin.Utilities.AppSettingsHelper appSettingsHelper = new IXVEVO.UnifiedLogin.Utilities.AppSettingsHelper();
            // App settings are read before the lock is taken, so the lock is not held during that
            // lookup.
            string accessToken = appSettingsHelper.GetAccessToken();
            _readWriteLock.EnterWriteLock();
            try
            {
                // Only the access token is replaced in this section. The refresh token and profile
                // are updated later in a second locked section, so a reader in between sees the
                // new access token with the old refresh token and profile.
                AccessToken = CryptUtil.ConvertStringToSecureString(accessToken);
            }
            finally
            {
                _readWriteLock.ExitWriteLock();
            }

            // isCreated is set to true above, so this block runs on every call to Init.
            if (isCreated)
            {
                // Starts empty so that, with no access token, RefreshToken becomes an empty
                // SecureString instead of keeping a previous value.
                var secureRefreshToken = new SecureString();
                // The session refresh token is fetched only when an access token was found. For
                // example, a zero-length access token leaves the refresh token empty.
                if (AccessToken.Length > 0)
                {
                    secureRefreshToken = CryptUtil.ConvertStringToSecureString(appSettingsHelper.GetSessionTokens().RefreshToken);
                }

                // All vault reads and conversions happen before the write lock, so the lock covers
                // only the assignments below.
                var userId = CryptUtil.ConvertToUnsecureString(OmenVault.GetFromVault(OmenVault.VaultKeys.IsenUserID));
                var userName = CryptUtil.ConvertToUnsecureString(OmenVault.GetFromVault(OmenVault.VaultKeys.IsenUserName));
                var aliasName = CryptUtil.ConvertToUnsecureString(OmenVault.GetFromVault(OmenVault.VaultKeys.IsenAliasName));
                var identityProvider = CryptUtil.ConvertToUnsecureString(OmenVault.GetFromVault(OmenVault.VaultKeys.IsenIdentityProvider));
                var gamerHandle = CryptUtil.ConvertToUnsecureString(OmenVault.GetFromVault(OmenVault.VaultKeys.IsenGamerHandle));
                var avatarName = CryptUtil.ConvertToUnsecureString(OmenVault.GetFromVault(OmenVault.VaultKeys.AvatarName));
                var avatarId = CryptUtil.ConvertToUnsecureString(OmenVault.GetFromVault(OmenVault.VaultKeys.AvatarId));
                // First name comes from its own vault accessor rather than GetFromVault with a
                // key, unlike the other fields.
                var firstName = CryptUtil.ConvertToUnsecureString(OmenVault.GetFirstNameFromVault());
                // Fields are assigned directly on AuthData, bypassing the property setters, so
                // nothing is written back to the vault while loading.
                _readWriteLock.EnterWriteLock();
                try
                {
                    RefreshToken = secureRefreshToken;
                    AuthData.UserId = userId;
                    AuthData.UserName = userName;
                    AuthData.FirstName = firstName;
                    AuthData.AliasName = aliasName;
                    AuthData.IdentityProvider = identityProvider;
                    AuthData.GamerHandle = gamerHandle;
                    AuthData.AvatarName = avatarName;
                    AuthData.AvatarId = avatarId;
                }
                finally
                {
                    _readWriteLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Init
        /// </summary>
        public OCCAuthProvider(string accessToken, string refreshToken)
        {
            // Sets only the two tokens; profile fields keep whatever the shared AuthData already
            // holds, and the vault is not read.
            _readWriteLock.EnterWriteLock();
            try
            {
                // Logging runs inside the write lock here, unlike in Init, so other threads wait
                // for it as well.
                CoreUtilitiesLogger.LogInfo("OCCAuthProvider for stack: " + new StackFrame(1, true).GetMethod().Name);

                AccessToken = CryptUtil.ConvertStringToSecureString(accessToken);
                RefreshToken = CryptUtil.ConvertStringToSecureString(refreshToken);
            }
            finally
            {
                _readWriteLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Get Authorization Header
        /// </summary>
        /// <returns>The Authorization Header</returns>
        public string GetAuthHeader()
        {
            // Frame 1 names the method that asked for the header, so the log shows which caller
            // used the token.
            CoreUtilitiesLogger.LogInfo("OCCAuthProvider GetAuthHeader() for stack: " + new StackFrame(1, true).GetMethod().Name);
            // Builds the standard bearer-scheme value from the plain-text form of the shared
            // access token. For example, a token "abc" yields "Bearer abc".
            string authenticationHeader = "Bearer " + CryptUtil.ConvertToUnsecureString(AccessToken);

            return authenticationHeader;
        }

        ///<inheritdoc/>
        public string GetToken()
        {
            CoreUtilitiesLogger.LogInfo("OCCAuthProvider GetToken() for stack: " + new StackFrame(1, true).GetMethod().Name);
            // Returns the same plain-text token used in GetAuthHeader, without the "Bearer "
            // prefix.
            return CryptUtil.ConvertToUnsecureString(AccessToken);
        }

        public string GetRefreshToken()
        {
            // Reads the shared refresh token, which is the empty SecureString set by ClearData, or
            // by Init when there was no access token, rather than null in those cases.
            return CryptUtil.ConvertToUnsecureString(RefreshToken);
        }

        /// <summary>
        /// Flag that indicates whether or not an authenticated user exists.
        /// NOTE: Check to see that UserId is not null as its only set when an authenticated user is present
        /// </summary>
        public bool IsAuthenticated => !string.IsNullOrEmpty(UserId);

        /// <summary>
        /// Flag that indicates whether or not an access token exists
        /// </summary>
        public bool HasToken => AccessToken != null && AccessToken.Length > 0;

        /// <summary>
        /// Clear data
        /// </summary>
        public void ClearData()
        {
            // Everything is reset in one write-lock section, so no reader sees tokens cleared
            // while the profile remains, or the reverse.
            _readWriteLock.EnterWriteLock();
            try
            {
                // Access token becomes null, so HasToken then returns false.
                AccessToken = null;
                RefreshToken = new SecureString();
                // A fresh record replaces the profile in memory only; the vault entries written by
                // the setters are not touched by this assignment.
                AuthData = new OCCAuthData();
                // Store cleanup runs while the write lock is held, so all property reads wait
                // until it finishes.
                _store.CleanForLogout();
            }
            finally
            {
                _readWriteLock.ExitWriteLock();
            }
        }
    }
}

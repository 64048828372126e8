using LiteDB;

namespace IXVEVO.Omen.Core.Model.DataRepository.LiteDB
{
    /// <summary>
    /// Builder class for the LiteDB
    /// </summary>
    public sealed class LiteDbBuilder
    {
        /// <summary>
        /// Defaults: an empty file name, not read-only, no password, direct (not shared)
        /// connection, no upgrade, and an initial size of zero.
        /// </summary>
        string _fileName = string.Empty;
        private bool _readOnly;
        private string _password;
        private bool _isShared;
        private bool _upgrade;
        private long _initialSize;

        /// <summary>
        /// Sets filename for the liteDB
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>Builder instance</returns>
        public LiteDbBuilder WithFileName(string filename)
        {
            _fileName = filename;
            return this;
        }

        /// <summary>
        /// Turns on the ReadOnly property.
        /// </summary>
        /// <returns>Builder instance</returns>
        public LiteDbBuilder IsReadOnly()
        {
            _readOnly = true;
            return this;
        }

        /// <summary>
        /// Sets the password property for protecting DB access
        /// </summary>
        /// <param name="password"></param>
        /// <returns>Builder instance</returns>
        public LiteDbBuilder WithPassword(string password)
        {
            // A null password leaves the connection without a password. Calling this again
            // replaces the earlier value.
            _password = password;
            return this;
        }

        /// <summary>
        /// Sets the isShare property to true if DB share property is true
        /// </summary>
        /// <param name="isShared"></param>
        /// <returns>Builder instance</returns>
        public LiteDbBuilder IsSharedDB(bool isShared)
        {
            _isShared = isShared;
            return this;
        }

        /// <summary>
        /// Sets the Upgrade property for updating the Database
        /// </summary>
        /// <param name="upgrade"></param>
        /// <returns>Builder instance</returns>
        public LiteDbBuilder WithUpgrade(bool upgrade)
        {
            _upgrade = upgrade;
            return this;
        }

        /// <summary>
        /// Sets the Initial Size property for Database
        /// </summary>
        /// <param name="initialSize"></param>
        /// <returns>Builder instance</returns>
        public LiteDbBuilder WithInitialSize(long initialSize)
        {
            _initialSize = initialSize;
            return this;
        }

        /// <summary>
        /// Builds the LiteDB connection string from the properties like filename, password, sharing etc.,
        /// </summary>
        /// <returns>LiteDb connection string</returns>
        public ConnectionString BuildConnection()
        {
            return new ConnectionString
            {
                Filename = _fileName,
                ReadOnly = _readOnly,
                Password = _password,
                Upgrade = _upgrade,
                InitialSize = _initialSize,
                Connection = _isShared ? ConnectionType.Shared : ConnectionType.Direct
            };
        }
    }
}

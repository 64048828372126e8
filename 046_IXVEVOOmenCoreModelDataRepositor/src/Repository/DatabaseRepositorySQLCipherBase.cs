/*
 * Holds the single static connection and its lock, shared by every DatabaseRepositorySQLCipher<T>
 * whatever its T.
 */
using Microsoft.Data.Sqlite;

namespace IXVEVO.Omen.Core.Model.DataRepository.Repository
{
    public class DatabaseRepositorySQLCipherBase
    {
        #region private functions
        protected static readonly object _connectionLock = new object();
        protected static SqliteConnection Connection { get; set; }
        #endregion

        public DatabaseRepositorySQLCipherBase()
        {

        }
    }
}

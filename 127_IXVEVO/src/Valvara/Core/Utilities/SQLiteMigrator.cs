/*
 * Converts the local database at OldDbFilepath, encrypted for System.Data.SQLite, into a
 * SQLCipher-encrypted file at NewDbFilepath for Microsoft.Data.Sqlite. Migrate holds a named mutex
 * so processes run it one at a time. It treats an existing new file as done and a missing old file
 * as nothing to do, and otherwise calls MigrateDatabase. That method runs two phases, each tried
 * up to _retryTimes: DecryptOfficialDB strips the old file's encryption in place, then
 * EncryptToMicrosoftDB exports it into the new file under the hex password from
 * GetDatabasePassword and deletes the old file. When a phase never succeeds its files are deleted,
 * so later calls find nothing to migrate.
 */
using System;
using System.IO;
using System.Threading;

namespace IXVEVO.Omen.Core.Utilities
{
    public class SQLiteMigrator
    {
        /// <summary>
        /// Name of the mutex Migrate waits on; every process that migrates must use this same
        /// string for the lock to keep the others out.
        /// </summary>
        private static readonly string _migratorMutexGuid = @"41752ccc-011e-4e4d-9008-234b3ff357a3";
        /// <summary>
        /// Attempts per phase in MigrateDatabase: with 3, a decryption that fails twice and then
        /// succeeds still moves on to re-encryption, while three failures give up.
        /// </summary>
        private static readonly int _retryTimes = 3;

        /// <summary>
        /// Both paths are read at call time by every step, so assigning them before Migrate changes
        /// which files are checked, read, written and deleted.
        /// </summary>
        public static string OldDbFilepath
        {
            get;
            set;
        } = Path.Combine(OCCCommonStore.LocalAppDataPath, "valvara.db");

        public static string NewDbFilepath
        {
            get;
            set;
        } = Path.Combine(OCCCommonStore.LocalAppDataPath, "valvara_ms.db");

        /// <summary>
        /// Passing false makes MigrateDatabase hand DecryptOfficialDB a null key instead of the
        /// decrypted one.
        /// </summary>
        public static void Migrate(bool decrpytPassword = true)
        {
            CoreUtilitiesLogger.LogInfo("SQLiteMigrator::Migrate Enter.");

            using (var appMutex = new Mutex(false, _migratorMutexGuid))
            {
                CoreUtilitiesLogger.LogInfo("Migrate -> Trying to acquire LOCK");
                // WaitOne without a timeout blocks until any other process running Migrate
                // releases the mutex.
                if (appMutex.WaitOne())
                {
                    CoreUtilitiesLogger.LogInfo("Migrate -> LOCK acquired");
                    try
                    {
                        // The new file's presence alone marks the migration as done; it is checked
                        // first, so an old file left beside it is not migrated again.
                        if (File.Exists(NewDbFilepath))
                        {
                            CoreUtilitiesLogger.LogInfo("SQLite database is already up to date.");
                            return;
                        }
                        if (!File.Exists(OldDbFilepath))
                        {
                            CoreUtilitiesLogger.LogInfo("First launch and no need to migrate SQLite data.");
                            return;
                        }

                        MigrateDatabase(decrpytPassword);
                    }
                    catch (Exception e)
                    {
                        CoreUtilitiesLogger.LogError($"Migrate failed: {e}");
                    }
                    finally
                    {
                        // Released in finally so early returns and caught failures both free the
                        // lock for waiting processes.
                        appMutex?.ReleaseMutex();
                    }
                }
            }
            CoreUtilitiesLogger.LogInfo("SQLiteMigrator::Migrate Exit.");
        }

        /// <summary>
        /// Creates the local app data folder if it is absent so a caller can create the database
        /// file there, then returns NewDbFilepath whether or not a migration has run.
        /// </summary>
        public static string GetDatabaseName()
        {
            string dataFolderbase = OCCCommonStore.LocalAppDataPath;
            if (!Directory.Exists(dataFolderbase))
            {
                Directory.CreateDirectory(dataFolderbase);
            }
            return NewDbFilepath;                    
        }

        /// <summary>
        /// Turns the key bytes into uppercase hex without separators, two characters per byte:
        /// bytes 0x0A, 0xFF become "0A-FF" and then "0AFF".
        /// </summary>
        public static string GetDatabasePassword()
        {
            string hexDbPassword = BitConverter.ToString(new Core.Utilities.CryptUtil().GetDecrypt16bitKey()).Replace("-", string.Empty);
            return hexDbPassword;
        }

        private static void MigrateDatabase(bool decrpytPassword = true)
        {
            CoreUtilitiesLogger.LogInfo("MigrateDatabase Enter.");
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            System.Diagnostics.Stopwatch swFullMigrationTime = System.Diagnostics.Stopwatch.StartNew();

            var cipher = new CryptUtil();
            // The key is fetched once and reused by every decryption attempt.
            byte[] byteDbPassword = decrpytPassword ? cipher.GetDecrypt16bitKey() : null;
            CoreUtilitiesLogger.LogInfo("System.Data.SQLite database is now decrypting...");
            bool decryptResult = false;
            for (int i = 0; i < _retryTimes; i++)
            {
                if (DecryptOfficialDB(byteDbPassword))
                {
                    decryptResult = true;
                    break;
                }
            }
            // The elapsed time covers all decryption attempts, including failed ones.
            sw.Stop();
            CoreUtilitiesLogger.LogInfo($"System.Data.SQLite database is already decrypted in {sw.ElapsedMilliseconds} ms.");

            if (decryptResult)
            {
                sw.Restart();
                CoreUtilitiesLogger.LogInfo("System.Data.SQLite database is now changing to Microsoft.Data.Sqlite.Core(7.0.2) encryption format...");
                // The hex password is built once before the retry loop; from here on decryptResult
                // serves as the re-encryption success flag.
                string password = GetDatabasePassword();
                decryptResult = false;
                for (int i = 0; i < _retryTimes; i++)
                {
                    if (EncryptToMicrosoftDB(password))
                    {
                        decryptResult = true;
                        break;
                    }
                }
                // After every export attempt fails, both files are deleted and the data is
                // discarded; the next Migrate then finds neither file and returns as on a first
                // launch.
                if (!decryptResult)
                {                    
                    CoreUtilitiesLogger.LogError($"Failed to EncryptToMicrosoftDB {_retryTimes} times.");                    
                    if (File.Exists(SQLiteMigrator.NewDbFilepath))
                    {
                        File.Delete(SQLiteMigrator.NewDbFilepath);
                        CoreUtilitiesLogger.LogError("EncryptToMicrosoftDB has to delete the new database.");
                    }
                    if (File.Exists(SQLiteMigrator.OldDbFilepath))
                    {
                        File.Delete(SQLiteMigrator.OldDbFilepath);
                        CoreUtilitiesLogger.LogError("EncryptToMicrosoftDB has to delete the old database.");
                    }
                }
                sw.Stop();
                CoreUtilitiesLogger.LogInfo($"System.Data.SQLite database is already changed to Microsoft.Data.Sqlite.Core(7.0.2) encryption format is {decryptResult} in {sw.ElapsedMilliseconds} ms.");
            }
            else
            {
                // Only the old file exists at this point, so deleting it makes later Migrate calls
                // skip the migration.
                CoreUtilitiesLogger.LogError($"Failed to DecryptOfficialDB {_retryTimes} times.");
                if (File.Exists(SQLiteMigrator.OldDbFilepath))
                {
                    File.Delete(SQLiteMigrator.OldDbFilepath);
                    CoreUtilitiesLogger.LogError("DecryptOfficialDB has to delete the old database.");
                }
            }
            CoreUtilitiesLogger.LogInfo($"MigrateDatabase Exit in {swFullMigrationTime.ElapsedMilliseconds} ms.");
        }

        /// <summary>
        /// Opens the old file with the given key in WAL mode and rekeys it to an empty password,
        /// leaving an unencrypted file in place for EncryptToMicrosoftDB. Any exception is logged
        /// and returned as false so the caller retries.
        /// </summary>
        private static bool DecryptOfficialDB(byte[] byteDbPassword)
        {
            CoreUtilitiesLogger.LogInfo("DecryptOfficialDB Enter");
            try
            {
                var sqliteBuilder = new System.Data.SQLite.SQLiteConnectionStringBuilder();
                sqliteBuilder.DataSource = OldDbFilepath;
                sqliteBuilder.JournalMode = System.Data.SQLite.SQLiteJournalModeEnum.Wal;
                sqliteBuilder.HexPassword = byteDbPassword;
                using (var dbConnection = new System.Data.SQLite.SQLiteConnection(sqliteBuilder.ConnectionString))
                {
                    dbConnection.Open();

                    using (var dbCommand = dbConnection.CreateCommand())
                    {
                        dbCommand.CommandText = $@"PRAGMA key = 'raw:{byteDbPassword}';";
                        dbCommand.ExecuteNonQuery();

                        dbConnection.Close();
                        dbConnection.Open();

                        dbCommand.CommandText = $@"PRAGMA rekey = '';";
                        dbCommand.ExecuteNonQuery();

                        dbConnection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CoreUtilitiesLogger.LogError($"Failed to DecryptOfficialDB: {ex}.");
                return false;
            }
            CoreUtilitiesLogger.LogInfo("DecryptOfficialDB Exit");
            return true;
        }

        private static bool EncryptToMicrosoftDB(string password)
        {
            CoreUtilitiesLogger.LogInfo("EncryptToMicrosoftDB Enter");
            // Removes any new file left by an earlier failed attempt, so the ATTACH below starts
            // from an empty file.
            File.Delete(NewDbFilepath);
            try
            {
                var sqliteBuilder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
                // The old file is opened without a key because DecryptOfficialDB has already
                // removed its encryption.
                sqliteBuilder.DataSource = OldDbFilepath;
                // With pooling off, disposing the connection closes the file, which the deletion
                // of the old file after the using block relies on.
                sqliteBuilder.Pooling = false;
                using (var dbConnection = new Microsoft.Data.Sqlite.SqliteConnection(sqliteBuilder.ConnectionString))
                {
                    dbConnection.Open();

                    string query = "PRAGMA cipher_migrate;";
                    using (var dbCommand = new Microsoft.Data.Sqlite.SqliteCommand(query, dbConnection))
                    {
                        dbCommand.CommandText = query;
                        dbCommand.ExecuteNonQuery();

                        // Attaching with a KEY creates the new file encrypted under that password;
                        // the path and password are passed as parameters rather than spliced into
                        // the SQL.
                        query = "ATTACH DATABASE @newDbPath AS newdb KEY @password;";
                        dbCommand.CommandText = query;
                        dbCommand.Parameters.AddWithValue("@newDbPath", NewDbFilepath);
                        dbCommand.Parameters.AddWithValue("@password", password);
                        dbCommand.ExecuteNonQuery();
                        dbCommand.Parameters.Clear();

                        query = $"PRAGMA newdb.cipher = 'aes-256-cbc';";
                        dbCommand.CommandText = query;
                        dbCommand.ExecuteNonQuery();

                        query = "pragma cipher_integrity_check;";
                        dbCommand.CommandText = query;
                        dbCommand.ExecuteNonQuery();

                        // sqlcipher_export copies schema and data from the main database into the
                        // attached encrypted one, and the DETACH that follows closes it.
                        query = "SELECT sqlcipher_export('newdb');";
                        dbCommand.CommandText = query;
                        dbCommand.ExecuteNonQuery();

                        query = "DETACH DATABASE newdb;";
                        dbCommand.CommandText = query;
                        dbCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                CoreUtilitiesLogger.LogError($"Failed to EncryptToMicrosoftDB: {ex}.");
                return false;
            }

            // The old file is deleted only after the export succeeded and the connection was
            // disposed; a failure returns false above and keeps it for the next attempt.
            if (File.Exists(OldDbFilepath))
            {
                File.Delete(OldDbFilepath);
                CoreUtilitiesLogger.LogInfo("SQLite Database Migration is Successful then deleted the old database.");
            }
            CoreUtilitiesLogger.LogInfo("EncryptToMicrosoftDB Exit");
            return true;
        }
    }
}

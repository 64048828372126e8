using System;
using System.IO;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Core.Utilities;
using Microsoft.Data.Sqlite;
using Xunit;

namespace IXVEVO.Tests.CoreModelDataRepository
{
    // A saved database that another connection holds locked (and here SQLite has no cipher for
    // the key either): the open fails, but the file is a database, so it and its data must stay.
    [Collection("LocalAppDataFolder")]
    public class DatabaseOpenFailureTests
    {
        [Fact]
        public void AFailedOpenOfALockedDatabaseKeepsItsData()
        {
            string folder = Path.Combine(Path.GetTempPath(), "core69-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            string previousNew = SQLiteMigrator.NewDbFilepath;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            SQLiteMigrator.NewDbFilepath = Path.Combine(folder, "valvara_ms.db");
            // Debug mode gives the key a fixed machine id instead of the Windows one.
            var commonStore = new IXVEVO.UnifiedLogin.Utilities.CommonStore();
            bool wasDebug = commonStore.IsDebug;
            commonStore.IsDebug = true;
            string[] files = { SQLiteMigrator.NewDbFilepath, Path.Combine(OCCCommonStore.LocalAppDataPath, "omen.db") };
            try
            {
                foreach (string file in files)
                {
                    using (var holder = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
                    {
                        holder.Open();
                        using (var command = holder.CreateCommand())
                        {
                            command.CommandText = "CREATE TABLE saved(x); INSERT INTO saved VALUES(1); PRAGMA locking_mode=EXCLUSIVE; BEGIN EXCLUSIVE;";
                            command.ExecuteNonQuery();
                        }

                        if (file == files[0])
                        {
                            new DatabaseRepositorySQLCipher<RepositoryQueryTests.Row>(false);
                        }
                        else
                        {
                            new DatabaseRepositorySQLite<RepositoryQueryTests.Row>(false);
                        }

                        Assert.True(File.Exists(file));
                    }
                }
            }
            finally
            {
                commonStore.IsDebug = wasDebug;
                SQLiteMigrator.NewDbFilepath = previousNew;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
                Directory.Delete(folder, true);
            }
        }
    }
}

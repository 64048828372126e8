using System;
using System.IO;
using System.Reflection;
using IXVEVO.Omen.Core.Model.DataRepository.LiteDB;
using Xunit;

namespace IXVEVO.Tests.CoreModelDataRepository
{
    public class LiteDbRepositoryTests
    {
        public class GameRecord
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public long PlayTimeSeconds { get; set; }
        }

        [Fact]
        public void StoresARecordAndReadsItBackFromAnEncryptedFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "core5-litedb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var builder = new LiteDbBuilder()
                    .WithFileName(Path.Combine(folder, "games.db"))
                    .WithPassword("secret")
                    .IsSharedDB(true);
                var repository = new LiteDbRespository(builder);

                Assert.True(repository.Insert("games", new GameRecord { Id = 7, Name = "Racer", PlayTimeSeconds = 3600 }));
                Assert.False(repository.Insert("games", new GameRecord { Id = 7, Name = "Duplicate" }));

                GameRecord read = repository.GetValue<GameRecord>("games", g => g.Name == "Racer");
                Assert.NotNull(read);
                Assert.Equal(7, read.Id);
                Assert.Equal(3600, read.PlayTimeSeconds);
                Assert.Null(repository.GetValue<GameRecord>("games", g => g.Name == "Missing"));

                var wrongPassword = new LiteDbRespository(new LiteDbBuilder().WithFileName(Path.Combine(folder, "games.db")).WithPassword("other"));
                Assert.Null(wrongPassword.GetValue<GameRecord>("games", g => g.Id == 7));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RebuildGivesAnUnprotectedFileThePassword()
        {
            string folder = Path.Combine(Path.GetTempPath(), "core5-litedb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "games.db");
                Assert.True(new LiteDbRespository(new LiteDbBuilder().WithFileName(file)).Insert("games", new GameRecord { Id = 3, Name = "Kart" }));

                var repository = new LiteDbRespository(new LiteDbBuilder().WithFileName(file).WithPassword("secret"));
                typeof(LiteDbRespository).GetMethod("RebuildDb", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(repository, new object[] { "secret" });

                Assert.Equal("Kart", repository.GetValue<GameRecord>("games", g => g.Id == 3)?.Name);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

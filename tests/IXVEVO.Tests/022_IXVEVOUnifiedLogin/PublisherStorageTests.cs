using System.IO;
using IXVEVO.UnifiedLogin.Storage;
using Xunit;

namespace IXVEVO.Tests.UnifiedLogin
{
    public class PublisherStorageTests
    {
        private class UnreadableFile : IStorageFile<SharedData>
        {
            public int Writes;
            public SharedData ReadFile(string filePath) => throw new IOException("in use by another app");
            public bool WriteFile(string filePath, SharedData data) { Writes++; return true; }
        }

        private class FieldStorage : BasePublisherStorage<SharedData>
        {
            public FieldStorage() : base(nameof(FieldStorage), "fields.json", true) { EnableEncryption = false; }
            public override void Init() { }
            protected override bool TryGetValue(SharedData data, string key, out string value) => data.Data.TryGetValue(key, out value);
        }

        [Fact]
        public void WriteData_FileCannotBeRead_DoesNotOverwriteIt()
        {
            var file = new UnreadableFile();
            var storage = new FieldStorage { StorageFileWrapper = file };

            bool written = storage.WriteData("value", "field", out bool updated);

            Assert.False(written);
            Assert.False(updated);
            Assert.Equal(0, file.Writes);
        }
    }
}

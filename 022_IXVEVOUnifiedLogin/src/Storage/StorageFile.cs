using System.Diagnostics.CodeAnalysis;
using System.IO;
using Newtonsoft.Json;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// Exclude StorageFile class for code coverage purpose as  this is a helper class 
    /// for publisher storage classes and most of it's methods are covered in  respective
    /// publisher storge class.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class StorageFile<T> : IStorageFile<T>
    {
        public T ReadFile(string filePath)
        {
            T result;
            result = default;

            if (string.IsNullOrEmpty(filePath))
            {
                return result;
            }

            // A missing file throws FileNotFoundException here; callers catch it.
            using (StreamReader sr = File.OpenText(filePath))
            {
                // Empty or "null" JSON deserializes to default, so callers must expect null.
                result = JsonConvert.DeserializeObject<T>(sr.ReadToEnd());
            }

            return result;
        }

        public bool WriteFile(string filePath, T data)
        {
            if (string.IsNullOrEmpty(filePath) || data == null)
            {
                return false;
            }

            // CreateText truncates the file before writing, so a reader running at the same moment
            // can see a partial file; watchers delay their reads for this reason.
            using (var sw = File.CreateText(filePath))
            {
                var file = new JsonSerializer();
                file.Serialize(sw, data);
                sw.Flush();
            }

            return true;
        }
    }
}

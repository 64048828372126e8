using System.IO;
using System.Text.Json;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc
{
    /// <summary>
    /// JSON used for every file IPC message and payload; null strings travel as empty strings.
    /// </summary>
    public static class Serializer
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            Converters = { new NullToEmptyStringConverter() }
        };

        public static string SerializeToString<T>(T obj)
        {
            return JsonSerializer.Serialize(obj, Options);
        }

        public static T DeserializeFromString<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        public static void SerializeToFile<T>(T obj, string filePath)
        {
            File.WriteAllText(filePath, SerializeToString(obj));
        }

        public static T DeserializeFromFile<T>(string filePath)
        {
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                return JsonSerializer.Deserialize<T>(stream, Options);
            }
        }
    }
}

/*
 * Lazily creates one shared factory that holds JSON serializer settings keyed by pipe name. It
 * builds secure pipe clients whose JSON serializer uses the settings for their pipe. Create must
 * run before Instance is used, because Instance returns null until then. Later Create calls return
 * the first factory and ignore their argument.
 */
using ISerializer = IXVEVO.Omen.Core.Common.PipeUtility.ISerializer;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.Common.PipeUtility.Customization
{
    public class CustomizedPipeFactory
    {
        private static CustomizedPipeFactory _instance;

        public static CustomizedPipeFactory Instance
        {
            get
            {
                return _instance;
            }
        }

        public static CustomizedPipeFactory Create(ReadOnlyDictionary<string,JsonSerializerSettings> settings)
        {
            if (_instance == null)
            {
                _instance = new CustomizedPipeFactory(settings);
            }
            return _instance;
        }

        private CustomizedPipeFactory(ReadOnlyDictionary<string,JsonSerializerSettings> settings)
        {
            Settings = settings;
        }

        private CustomizedPipeFactory()
        {
        }

        private readonly ReadOnlyDictionary<string,JsonSerializerSettings> Settings;
        public PipeClient GetPipeClient(string pipeName, bool isNameRandomized = false)
        {
            JsonSerializerSettings pipeSetting = null;
            // A pipe with no entry, or a factory created without settings, gets a serializer built
            // with null settings.
            Settings?.TryGetValue(pipeName, out pipeSetting);
            // isNameRandomized is passed to the client unchanged, and it defaults to false.
            return new SecurePipeClient(pipeName, isNameRandomized, new SerializerJson(pipeSetting));
        }
    }
}

/*
 * Removes a configured set of names from Json.NET output. Object members whose JSON name is in the
 * set get a ShouldSerialize that always returns false. Dictionary keys in the set resolve to an
 * empty name. Dictionaries that implement IDictionary and have string keys are written by a
 * nested, write-only converter that skips those keys entirely.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace IXVEVO.Omen.Core.Common.PipeUtility.Customization
{
    public class SkipPropertyContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Must not be null, because every contract that is built calls Contains on it.
        /// </summary>
        private readonly ISet<string> m_excludeProperties;

        public SkipPropertyContractResolver(ISet<string> excludeProperties, Type declaringtype = null)
        {
            m_excludeProperties = excludeProperties;
        }

        protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
        {
            JsonDictionaryContract contract = base.CreateDictionaryContract(objectType);
            // This applies when the default dictionary writer runs, which covers dictionaries that
            // do not get SkipKeyConverter below.
            contract.DictionaryKeyResolver = KeyResolver;
            // The serializer still writes an entry whose key resolves to an empty name, so
            // string-keyed dictionaries are written by SkipKeyConverter, which leaves those out.
            if (contract.DictionaryKeyType == typeof(string) && typeof(IDictionary).IsAssignableFrom(objectType))
            {
                contract.Converter = new SkipKeyConverter(m_excludeProperties);
            }
            return contract;
        }

        private sealed class SkipKeyConverter : JsonConverter
        {
            private readonly ISet<string> m_excludeKeys;

            public SkipKeyConverter(ISet<string> excludeKeys)
            {
                m_excludeKeys = excludeKeys;
            }

            /// <summary>
            /// Reading falls back to Json.NET's default dictionary handling, so ReadJson is never
            /// reached.
            /// </summary>
            public override bool CanRead => false;

            /// <summary>
            /// The type check happens where the converter is attached in CreateDictionaryContract,
            /// so no filtering is needed here.
            /// </summary>
            public override bool CanConvert(Type objectType) => true;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    // The cast holds because the converter is only attached when the contract's
                    // key type is string.
                    string name = (string)entry.Key;
                    if (m_excludeKeys.Contains(name))
                    {
                        continue;
                    }
                    writer.WritePropertyName(name);
                    // Values go through the full serializer, so nested objects still use this
                    // resolver. For example, {"a":1,"b":2} with the set {"b"} is written as
                    // {"a":1}.
                    serializer.Serialize(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
        }

        private string KeyResolver(string keyname)
        {
            if (m_excludeProperties.Contains(keyname))
            {
                return string.Empty;
            }
            return keyname;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty prop = base.CreateProperty(member, memberSerialization);

            if (m_excludeProperties.Contains(prop.PropertyName))
            {
                // Only writing is suppressed. Deserialization can still fill the member.
                prop.ShouldSerialize = instance => false;
            }


            return prop;
        }
    }
}

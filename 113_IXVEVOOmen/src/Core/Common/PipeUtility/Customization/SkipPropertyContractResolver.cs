using System;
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
        private readonly ISet<string> m_excludeProperties;

        public SkipPropertyContractResolver(ISet<string> excludeProperties, Type declaringtype = null)
        {
            m_excludeProperties = excludeProperties;
        }

        protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
        {
            JsonDictionaryContract contract = base.CreateDictionaryContract(objectType);
            contract.DictionaryKeyResolver = KeyResolver;
            return contract;
        }

        /// <summary>
        /// Dictionary keys in the exclusion set are written under an empty-string key, not removed.
        /// </summary>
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

            // Matches on the resolved JSON name, after attributes and naming strategy apply. Only
            // serialization is suppressed; the member still deserializes.
            if (m_excludeProperties.Contains(prop.PropertyName))
            {
                prop.ShouldSerialize = instance => false;
            }


            return prop;
        }
    }
}

/*
 * Holds profile metadata as plain settable properties. Only ToJson does any work, serializing the
 * whole object with Newtonsoft.Json, while DiscardSerialization, InitFrom and Serialize each throw
 * NotSupportedException.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures
{
    /// <summary>
    /// Internal use, store metadata of profile, which will store in separate folder upon profile save.
    /// </summary>
    public class ProfileMetadata : IProfileMetadata
    {
        public string Id { get; set; }
        public string IconPath { get; set; }
        public bool IsIconCustom { get; set; }
        public long IconChangeTimestamp { get; set; }
        public List<string> AppList { get; set; }

        public bool IsManualSelected { get; set; }
        /// <summary>
        /// IsPersistent is not on IProfileMetadata, so only code typed as this class can reach it,
        /// yet ToJson still writes it.
        /// </summary>
        public bool IsPersistent { get; set; }
        public long CreatedTime { get; set; }
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        public bool LegacyIsPersistent { get; set; }
        public bool DiscardSerialization()
        {
            throw new NotSupportedException();
        }

        public void InitFrom(string srcProfile)
        {
            throw new NotSupportedException();
        }
        public bool Serialize(bool updateTimestamp = true)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// With default settings every public property is written under its C# name, since no
        /// JsonProperty attributes are applied in this class.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}

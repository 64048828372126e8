/*
 * A Json.NET converter that lets a member declared as TAbstract be read by deserializing the
 * concrete TReal in its place; writing serializes whatever runtime object is passed.
 */
using Newtonsoft.Json;
using System;

namespace Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities
{
    /// <summary>
    ///  This class provide method that help getting deserialized object for IModuleFeatures
    /// </summary>
    class AbstractConverter<TReal, TAbstract> : JsonConverter where TReal : TAbstract
    {
        /// <summary>
        /// Only an exact TAbstract match is handled; members declared as TReal are left to the
        /// default handling.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(TAbstract);
        }

        public override object ReadJson(JsonReader reader, Type type, object value, JsonSerializer jser)
        {
            return jser.Deserialize<TReal>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer jser)
        {
            jser.Serialize(writer, value);
        }
    }

}

/*
 * Holds a command message made of an Id and a Parameter string, and converts it to and from JSON
 * with the data contract serializer. Only members marked DataMember are written and read. ToJson
 * writes into a memory stream and decodes the bytes as UTF-8, and CreateFromJson reverses those
 * steps, so the two work as a pair.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    [Serializable]
    [DataContract]
    public class ProfileCmd
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Parameter { get; set; }

        #region Json conversion

        public string ToJson()
        {
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ProfileCmd));
            serializer.WriteObject(stream, this);
            byte[] dataBytes = stream.ToArray();
            stream.Close();
            return Encoding.UTF8.GetString(dataBytes, 0, dataBytes.Length);
        }

        public static ProfileCmd CreateFromJson(string jsonObject)
        {
            byte[] jsonBytes = Encoding.UTF8.GetBytes(jsonObject);
            MemoryStream stream = new MemoryStream(jsonBytes);
            DataContractJsonSerializer deserializer = new DataContractJsonSerializer(new ProfileCmd().GetType());

            // Malformed JSON throws from ReadObject; the as cast only turns a result of another
            // type into null.
            ProfileCmd readObject = deserializer.ReadObject(stream) as ProfileCmd;
            stream.Close();
            return readObject;
        }

        #endregion
    }
}

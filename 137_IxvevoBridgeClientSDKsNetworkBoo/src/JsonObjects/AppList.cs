/*
 * Describes one application entry as a value type, with AppName, AppPath, four int fields and a
 * long AppOrder.
 */
using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    /// <summary>
    /// DataContract makes serialization opt-in, so only members marked DataMember are written, and
    /// each uses its given Name as the key.
    /// </summary>
    [DataContract]
    public struct AppList
    {
        [DataMember(Name = "AppName")]
        public string AppName { get; set; }

        [DataMember(Name = "AppPath")]
        public string AppPath { get; set; }

        [DataMember(Name = "AppUP")]
        public int AppUP { get; set; }

        [DataMember(Name = "AppDW")]
        public int AppDW { get; set; }

        [DataMember(Name = "AppPri")]
        public int AppPri { get; set; }

        [DataMember(Name = "AppBlk")]
        public int AppBlk { get; set; }

        [DataMember(Name = "AppOrder")]
        public long AppOrder { get; set; }
    }
}

namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// AppList struct.
    /// </summary>
    [DataContract]
    public struct AppList
    {
        /// <summary>
        /// Gets or sets app Name.
        /// </summary>
        [DataMember(Name = Constants.AppList_Name)]
        public string AppName { get; set; }

        /// <summary>
        /// Gets or sets app path.
        /// </summary>
        [DataMember(Name = Constants.AppList_Path)]
        public string AppPath { get; set; }

        /// <summary>
        /// Gets or sets app upload.
        /// </summary>
        [DataMember(Name = Constants.AppList_UP)]
        public int AppUP { get; set; }

        /// <summary>
        /// Gets or sets app download.
        /// </summary>
        [DataMember(Name = Constants.AppList_DW)]
        public int AppDW { get; set; }

        /// <summary>
        /// Gets or sets app priority.
        /// </summary>
        [DataMember(Name = Constants.AppList_Pri)]
        public int AppPri { get; set; }

        /// <summary>
        /// Gets or sets app block.
        /// </summary>
        [DataMember(Name = Constants.AppList_Blk)]
        public int AppBlk { get; set; }

        /// <summary>
        /// Gets or sets app Order.
        /// </summary>
        [DataMember(Name = Constants.AppList_Order)]
        public long AppOrder { get; set; }
    }
}

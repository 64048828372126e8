namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// AdapterInfo class.
    /// </summary>
    public class AdapterInfo
    {
        /// <summary>
        /// Gets or sets Adapter Type.
        /// </summary>
        [DataMember(Name = Constants.AdapterInfo_Type)]
        public string AdaType { get; set; }

        /// <summary>
        /// Gets or sets Adapter Name.
        /// </summary>
        [DataMember(Name = Constants.AdapterInfo_Name)]
        public string AdaName { get; set; }

        /// <summary>
        /// Gets or sets Adapter IP.
        /// </summary>
        [DataMember(Name = Constants.AdapterInfo_IP)]
        public string AdaIP { get; set; }

        /// <summary>
        /// Gets or sets Adapter MAC.
        /// </summary>
        [DataMember(Name = Constants.AdapterInfo_MAC)]
        public string AdaMAC { get; set; }

        /// <summary>
        /// Gets or sets Adapter Speed.
        /// </summary>
        [DataMember(Name = Constants.AdapterInfo_Speed)]
        public double AdaSpeed { get; set; }

        /// <summary>
        /// Gets or sets Adapter State.
        /// </summary>
        [DataMember(Name = Constants.AdapterInfo_State)]
        public string AdaState { get; set; }
    }
}

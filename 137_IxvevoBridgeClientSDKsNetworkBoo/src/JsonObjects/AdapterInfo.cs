using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
	/// <summary>
	/// Unlike the structs, this is a reference type, so copies share state and an unset instance is
	/// null rather than zeroed. The class lacks DataContract, so under DataContractSerializer the
	/// DataMember names below do not apply; Newtonsoft.Json honours them only when DataContract is
	/// present, otherwise it uses the property names, which here happen to be identical.
	/// </summary>
	public class AdapterInfo
	{
        /// <summary>
        /// Gets or sets the adapter type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [DataMember(Name = "AdaType")]
        public string AdaType { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [DataMember(Name = "AdaName")]
        public string AdaName { get; set; }

        /// <summary>
        /// Gets or sets the IP.
        /// </summary>
        /// <value>
        /// The IP.
        /// </value>
        [DataMember(Name = "AdaIP")]
        public string AdaIP { get; set; }

        /// <summary>
        /// Gets or sets the MAC.
        /// </summary>
        /// <value>
        /// The MAC.
        /// </value>
        [DataMember(Name = "AdaMAC")]
        public string AdaMAC { get; set; }
        
        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        /// <value>
        /// The speed.
        /// </value>
        [DataMember(Name = "AdaSpeed")]
        public double AdaSpeed { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        [DataMember(Name = "AdaState")]
        public string AdaState { get; set; }
    }
}

/*
 * Carries one location update as the payload of the update-location command.
 */
namespace IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command
{
    [System.Serializable()]
    public class RewardsUpdateLocation
    {
        /// <summary>
        /// Excluded from Newtonsoft.Json output, so this flag is never written into the JSON, while
        /// the other properties use the lowercase names given below.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool FromMobile { get; set; }

        [Newtonsoft.Json.JsonProperty("latitude")]

        public float Latitude { get; set; }

        [Newtonsoft.Json.JsonProperty("longitude")]

        public float Longitude { get; set; }

        [Newtonsoft.Json.JsonProperty("success")]
        public bool Success { get; set; }
    }
}

/*
 * Holds the JSON payload for the cache-values file. A new instance defaults to CountryCode "US",
 * IsEmbargo false and OptInSeen true.
 */
namespace IXVEVO.Omen.Core.Common.Storage.Struct
{
    public class CacheValuesSharedData
    {
        public string CountryCode { set; get; }

        public bool IsEmbargo { set; get; }

        public bool OptInSeen { set; get; }

        public CacheValuesSharedData()
        {
            CountryCode = "US";
            IsEmbargo = false;
            OptInSeen = true;
        }
    }
}

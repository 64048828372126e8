/*
 * Holds the JSON payload of the config file. New instances start with an empty list, not null.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.Storage.Struct
{
    public class PublisherSharedData
    {
        public List<string> LightStudioDisableList { set; get; }
        public PublisherSharedData()
        {
            LightStudioDisableList = new List<string>();
        }
    }
}

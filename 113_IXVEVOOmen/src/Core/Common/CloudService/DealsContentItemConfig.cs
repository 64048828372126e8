using System;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// Client-side state of one deals item, kept in the deals data config file.
    /// </summary>
    public class DealsContentItemConfig
    {
        public bool IsChecked { get; set; }

        public DateTime CheckTime { get; set; }
    }
}

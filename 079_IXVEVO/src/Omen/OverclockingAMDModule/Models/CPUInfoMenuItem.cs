/*
 * Pairs a label item with its value item for one CPU info row.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class CPUInfoMenuItem
    {
        public IMenuItem TitleMenuItem { get; set; }
        public IMenuItem ValueMenuItem { get; set; }
    }
}
